/*
 * Runs the master server and a server Player as separate processes and starts a client in this
 * process. It checks that the client lists the server at the address the master reported, that it
 * receives every unit and module data, and that a unit order is confirmed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NetworkTest {
	/// <summary>
	/// Starts a built program with the loopback master address and answers the Player's menu with
	/// server. It then reads the output until a line holds waitFor and returns that line in line,
	/// or null if the output ends first.
	/// </summary>
	private static Process program(string name, string waitFor, out string line) {
		ProcessStartInfo start = new ProcessStartInfo("dotnet", System.IO.Path.Combine(AppContext.BaseDirectory, name + ".dll"));
		start.WorkingDirectory = Game.repositoryRoot();
		start.Environment["MASTER_SERVER_IP"] = "127.0.0.1";
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		Process process = Process.Start(start);
		if (name == "Player") process.StandardInput.WriteLine("server");
		while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(waitFor)) {}
		return process;
	}

	[Fact]
	public void clientFindsTheServerJoinsItAndItsOrdersReachIt() {
		if (Game.isolate(this)) return;
		string line;
		Process master = program("MasterServer", "listening", out line);
		Process server = program("Player", "Map XML", out line);
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		try {
			// The third word of the master's registration line, address:port, is compared with the
			// row the client lists.
			while (!(line = master.StandardOutput.ReadLine()).Contains("is a server")) {}
			// Client output is captured in log so the test can count messages; finally puts the
			// console back.
			Console.SetOut(log);
			Player client = Game.start("client");
			Assert.True(Game.runUntil(() => GameObject.Find("ServerInfo(Clone)") != null, 500, true));
			Transform row = GameObject.Find("ServerInfo(Clone)").transform;
			Assert.Equal(row.FindChild("IP").GetComponent<Text>().text + ":" + row.FindChild("Port").GetComponent<Text>().text, line.Split(' ')[2]);

			client.execute("connect 0 0");
			// Contains comes first so that, with no module data yet, zero matches against a count
			// of zero cannot pass.
			Assert.True(Game.runUntil(() => GameController.getDeployedUnits() != null && GameController.getStoredUnits().Count == 52 && log.ToString().Contains("New module data health") && Regex.Matches(log.ToString(), "New module data health").Count == GameController.getModuleDatas().Count, 100, true));
			Assert.Equal(3, GameController.getDeployedUnits().Count);
			foreach (Unit unit in GameController.getStoredUnits().ToArray()) {
				foreach (Tuple<Module, ModuleData> pair in unit.getModules()) Assert.NotNull(pair._2);
			}
			foreach (Unit unit in GameController.getDeployedUnits().ToArray()) {
				foreach (Tuple<Module, ModuleData> pair in unit.getModules()) Assert.NotNull(pair._2);
			}

			Requests.unitOrder(Game.unit("Arleigh Burke"), "set speed 7");
			Assert.True(Game.runUntil(() => log.ToString().Contains("Log message : New speed set !"), 500, true));
		} finally {
			Console.SetOut(console);
			// The child processes are killed in finally, so a failed assertion still stops them.
			master.Kill();
			server.Kill();
		}
	}
}
