/*
 * Gives each test a fresh temporary data folder, a reset Host and default GameConfig values, then
 * resets the Host again and deletes the folder when the test is disposed.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Each test starts a fresh world with its own PlayerPrefs folder.
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps the folders of successive tests apart, since xUnit builds
        /// one instance for each test.
        /// </summary>
        protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "zombie-tests-" + Guid.NewGuid().ToString("N"));

        protected SceneTest()
        {
            Directory.CreateDirectory(DataDir);
            Host.DataPath = DataDir;
            Host.Reset();
            Host.LevelLoader = null;
            GameConfig.PlayerStats = new PlayerStats();
            GameConfig.CurrentWeapon = default(WeaponType);
            GameConfig.finishLevel = false;
        }

        public void Dispose()
        {
            Host.Reset();
            Directory.Delete(DataDir, true);
        }
    }
}
