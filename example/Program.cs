// The start: starts the SDK's backend stand-in on 127.0.0.1 (`--port PORT`, else a free port), runs
// the SDK's start-up, and only when it has initialized with no block runs one level through the
// engine stand-in's host loop, printing what happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.SyranexAPI.Scripts;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Each process gets its own data folder, keyed by its id, so concurrent runs do not
            // share files.
            Host.Reset();
            Host.DataPath = Path.Combine(Path.GetTempPath(), "zombie-example-" + Environment.ProcessId);
            Host.LevelLoader = name => Console.WriteLine("== level loaded: " + name);
            // The port is parsed only when the first argument is exactly "--port" and a second one
            // follows; int.Parse throws on text that is not a number. In every other case a free
            // port is chosen.
            var server = new SyranexServer.Server(args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : FreePort(),
                Path.Combine(Host.DataPath, "backend"), Path.Combine(AppContext.BaseDirectory, "Resources", "Localization"),
                new List<(string, string, string)>());
            server.Start();
            // Returns null when start-up is good, otherwise the reason the level is skipped.
            var stop = StartSdk(server.BaseUrl);
            if (stop != null) {
                Console.WriteLine("== " + stop + ": the level does not start");
                Host.Quit();
                server.Stop();
                // The process returns 0 whether or not the level ran.
                return 0;
            }

            var level = Level.Build();
            level.Weapon.OnAmmoChangedEvent += (count, clip) => Console.WriteLine("shot/refill: ammo " + count + "/" + clip);
            Host.Step();
            level.First.Activate();
            var seen = new HashSet<EnemyAI>();
            var dead = new HashSet<EnemyAI>();
            var health = level.Player.Health;
            // The loop ends once a level has been loaded (Stage3 loads "Level2") or after 300
            // seconds of game time. In each pass the head aims first, then the frame steps.
            while (Application.loadedLevelName == string.Empty && Time.time < 300) {
                level.LookAtNearestZombie();
                Host.Step();
                foreach (var z in UnityEngine.Object.FindObjectsOfType<EnemyAI>()) {
                    // HashSet.Add is true only for the first sighting, so each spawn and each kill
                    // is printed once.
                    if (seen.Add(z)) {
                        Console.WriteLine("spawned " + z.name + " at " + z.transform.position);
                    }
                    if (z.health <= 0 && dead.Add(z)) {
                        Console.WriteLine("killed " + z.name);
                    }
                }
                // Health is printed only when it changes.
                if (level.Player.Health != health) {
                    health = level.Player.Health;
                    Console.WriteLine("player health " + health);
                }
            }
            Console.WriteLine(string.Format("end at {0:0.0} s: level {1}, player health {2}, zombies spawned {3}, killed {4}",
                Time.time, Application.loadedLevelName, health, seen.Count, dead.Count));
            Host.Quit();
            server.Stop();
            return 0;
        }

        /// <summary>
        /// Port 0 lets the operating system pick a free loopback port, which is read back before
        /// the listener is stopped.
        /// </summary>
        public static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        // The SDK objects of the start scene, pointed at the backend by its setting. Start-up runs
        // before the level: what stops the level (a block, or no answer in time) is returned.
        static string StartSdk(string serverUrl)
        {
            var sdk = new GameObject("SyranexAPI");
            // Inactive while being built: SyranexAPI's Awake and Start then run only after
            // ServerUrl and the handlers are set, so no progress or block event is missed.
            sdk.SetActive(false);
            var api = sdk.AddComponent<SyranexAPI>();
            api.ServerUrl = serverUrl;
            var events = sdk.AddComponent<SyranexAPIEvents>();
            events.MaxEventBatchSize = 10;
            events.EventBatchSendRate = 5;
            sdk.AddComponent<SyranexAPIBilling>();
            string block = null;
            var initialized = false;
            api.BlockApplication += (s, e) => block = e.AppBlockType.ToString();
            SyranexAPI.InitializationProgressEvent += (s, e) => Console.WriteLine("== SDK start-up progress " + e.Progress);
            SyranexAPI.InitializedEvent += (s, e) => initialized = true;
            sdk.SetActive(true);
            // Runs the host until a block or initialization is seen; the 60 bounds the wait.
            Host.RunUntil(() => block != null || initialized, 60);
            // The block is checked first. OnInitialized raises InitializedEvent and then, in its
            // finally, the licence check can block in the same call, so both flags may be set. In
            // that case the block wins.
            if (block != null) {
                return "the SDK blocks the application (" + block + ")";
            }
            return initialized ? null : "SDK start-up neither initialized nor blocked in time";
        }
    }
}
