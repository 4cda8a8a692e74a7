/*
 * Writes a bool, an int, a float, a string and a vertex into a packet buffer, then rebuilds a
 * buffer from its byte array and checks that each value and the length come back.
 */
using Xunit;

public class BufferTest {
	[Fact]
	public void packetIsReadBackAsWritten() {
		Buffer buffer = new Buffer(PacketCode.changePathAndPos);
		buffer.writeBool(true);
		buffer.writeInt(-42);
		buffer.writeFloat(2.5f);
		buffer.writeString("Arleigh Burke");
		buffer.writeVertex(new Vertex(500000, -200000, 30));

		// The packet code given to the constructor is read back as the first int, so reads must
		// follow the exact order of the writes.
		Buffer received = new Buffer(buffer.getArray());
		Assert.Equal(PacketCode.changePathAndPos, (PacketCode)received.readInt());
		Assert.True(received.readBool());
		Assert.Equal(-42, received.readInt());
		Assert.Equal(2.5f, received.readFloat());
		Assert.Equal("Arleigh Burke", received.readString());
		Vertex vertex = received.readVertex();
		Assert.Equal(new float[] { 500000, -200000, 30 }, new float[] { vertex.x(), vertex.y(), vertex.z() });
		Assert.Equal(buffer.getLength(), received.getLength());
	}
}
