using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelTests : SceneTest
    {
        [Fact]
        public void TheExampleLevelRunsItsRouteToTheNextLevel()
        {
            var level = Level.Build();
            Host.Step();
            level.First.Activate();
            Assert.True(Host.RunUntil(() => {
                level.LookAtNearestZombie();
                return Application.loadedLevelName != string.Empty;
            }, 60));
            Assert.Equal("Level2", Application.loadedLevelName);
            Assert.True(GameConfig.finishLevel);
        }
    }
}
