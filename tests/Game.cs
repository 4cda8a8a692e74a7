using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test of a game runs in a load context of its own, so the game and the engine stand-in
/// start with fresh statics, as in a new run of the program.
/// </summary>
public static class Game {
	private class FreshContext : AssemblyLoadContext {
		public FreshContext() : base(true) {}

		protected override Assembly Load(AssemblyName name) {
			string[] own = { "Tests", "Game", "UnityEngine", "Player", "ClipperLib", "TriangleNet" };
			if (Array.IndexOf(own, name.Name) < 0) return null;
			return LoadFromAssemblyPath(System.IO.Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
		}
	}

	/// <summary>
	/// Called first in a test: outside a fresh context it runs the test again in one and returns
	/// true; inside, it returns false and the test goes on.
	/// </summary>
	public static bool isolate(object test, [CallerMemberName] string method = "") {
		if (AssemblyLoadContext.GetLoadContext(typeof(Game).Assembly) != AssemblyLoadContext.Default) return false;
		FreshContext context = new FreshContext();
		Assembly tests = context.LoadFromAssemblyPath(typeof(Game).Assembly.Location);
		Type type = tests.GetType(test.GetType().FullName);
		try {
			type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		} finally {
			tests.GetType("Game").GetMethod("stop").Invoke(null, null);
			context.Unload();
		}
		return true;
	}

	public static void stop() {
		UnityEngine.Networking.NetworkTransport.Shutdown();
	}

	/// <summary>
	/// Starts the Player and presses the menu's button for the role, server or client.
	/// </summary>
	public static Player start(string role) {
		Environment.SetEnvironmentVariable("MASTER_SERVER_IP", "127.0.0.1");
		Environment.CurrentDirectory = repositoryRoot();
		Player player = new Player();
		player.execute("wait 2");
		if (role == "client") runUntil(NetworkManager.isConnectedToMasterServer, 500, true);
		player.execute(role);
		player.execute("wait 2");
		return player;
	}

	public static string repositoryRoot() {
		string directory = AppContext.BaseDirectory;
		while (!System.IO.Directory.Exists(System.IO.Path.Combine(directory, "Assets"))) {
			directory = System.IO.Path.GetDirectoryName(directory);
		}
		return directory;
	}

	public static DeployedUnit unit(string className) {
		foreach (DeployedUnit unit in GameController.getDeployedUnits()) {
			if (unit.getClass().getName() == className) return unit;
		}
		return null;
	}

	/// <summary>
	/// Runs frames until the condition holds, at most the given number; in real time, as the Player
	/// does, when the condition waits for the network.
	/// </summary>
	public static bool runUntil(Func<bool> condition, int frames, bool realTime = false) {
		for (int i = 0; i < frames && !condition(); i++) {
			Engine.RunFrame();
			if (realTime) System.Threading.Thread.Sleep(20);
		}
		return condition();
	}
}
