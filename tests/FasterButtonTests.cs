/*
 * Checks the speed panel. Its y position follows FSM.isMenuSection, -1050 when off and 180 when
 * on. The chosen speed button turns red while the others stay white, and x10 turns half a second
 * of waiting into about five seconds of game time. A pause keeps timeScale at 0 even after x100,
 * and DeletePref removes the whole save folder.
 */
using System.IO;
using Belvovia;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FasterButtonTests : GameTest
    {
        [Fact]
        public void SpeedButtonsSetGameSpeedThePanelFollowsTheMenuAndDeletePrefWipesTheSave()
        {
            Start();
            var panel = Object.FindObjectOfType<FasterButton>();
            Assert.Equal(-1050f, panel.transform.localPosition.y);
            FSM.Instance.isMenuSection.Value = true;
            Assert.Equal(180f, panel.transform.localPosition.y);

            Click("FasterButton/x10Btn");
            Assert.Equal(Color.red, panel.x10Img.color);
            Assert.Equal(Color.white, panel.x1Img.color);
            Assert.Equal(Color.white, panel.x100Img.color);
            float before = Time.time;
            GameScene.Wait(0.5);
            // The expected span is 0.5 × 10 = 5, with slack on both sides.
            Assert.InRange(Time.time - before, 4.5f, 5.1f);

            Click("FasterButton/x1Btn");
            GameScene.Wait(0.1);
            before = Time.time;
            GameScene.Wait(0.5);
            Assert.InRange(Time.time - before, 0.45f, 0.55f);
            Assert.Equal(Color.red, panel.x1Img.color);

            Host.Focus(false);
            Click("FasterButton/x100Btn");
            GameScene.Wait(0.1);
            // The x100 click comes after the pause, and the pause keeps timeScale at 0.
            Assert.Equal(0, Time.timeScale);

            Click("FasterButton/DeletePref");
            Assert.False(Directory.Exists(SaveFolder));
        }
    }
}
