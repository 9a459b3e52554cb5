/*
 * Tests camera and input settings: zoom, sound and swipe toggles surviving a second Session on one
 * data folder, a held-then-dragged touch panning the camera without moving the hero, and drag and
 * pinch commands moving the camera until the zoom button or an open bag stops them.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void settingsSurviveARestart()
		{
			// Both sessions share this folder, so the second reads the settings the first wrote.
			string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			var s = Play.start(1, data);
			s.execute("new");
			Assert.Contains("ZoomButton: 100%", s.show());
			Assert.Equal(2.3f, Camera.main.orthographicSize);
			// Zoom 200% takes the orthographic size from 2.3 to 4.3.
			s.execute("click ZoomButton");
			Assert.Contains("ZoomButton: 200%", s.show());
			Assert.Equal(4.3f, Camera.main.orthographicSize);
			s.execute("click SoundButton");
			s.execute("click SwipeButton");
			Assert.True(AudioListener.pause);
			s.quit();

			s = Play.start(2, data);
			s.execute("new");
			Assert.Contains("ZoomButton: 200%", s.show());
			Assert.Equal(4.3f, Camera.main.orthographicSize);
			Assert.True(AudioListener.pause);
			int pos = s.hero.getPos();
			s.execute("wait 4");
			s.execute("swipe r");
			// Swiping right moves the hero one cell, pos + 1, after the swipe setting was clicked
			// in the first session.
			Assert.Equal(pos + 1, s.hero.getPos());
			Play.noErrors();
		}

		[Fact]
		public void aPanSwallowsItsReleaseAndAStepFollowsAgain()
		{
			var s = Play.newGame(1);
			s.execute("wait 4");
			Transform cam = Camera.main.transform;
			Vector3 start = cam.position;
			int pos = s.hero.getPos();

			// A finger held still past the hold time right of the hero, then dragged right and lifted there; the phone
			// sends the mouse along.
			Vector2 p = new Vector2(Screen.width / 2 + 160, Screen.height / 2);
			touch(p, TouchPhase.Began, true);
			// Fifteen Stationary frames hold the finger still past the hold time, then ten Moved
			// frames carry it 100 pixels right.
			for (int i = 0; i < 15; i++)
			{
				touch(p, TouchPhase.Stationary, true);
			}
			for (int i = 0; i < 10; i++)
			{
				p += new Vector2(10, 0);
				touch(p, TouchPhase.Moved, true);
			}
			touch(p, TouchPhase.Ended, false);
			// The injected touch is cleared before settle runs more frames.
			Player.SetTouches(null);
			s.settle(1);

			// Dragging right moves the camera left by more than 0.1 and turns off
			// CameraFollowChar, while the release does not step the hero.
			Assert.True(cam.position.x < start.x - 0.1f);
			Assert.False(Camera.main.GetComponent<CameraFollowChar>().enabled);
			Assert.Equal(pos, s.hero.getPos());

			// The cell right of the hero as x and y: with width 20 and pos 63, x = 63 % 20 + 1 = 4
			// and y = 3.
			int x = pos % s.world.getLevel().width() + 1, y = pos / s.world.getLevel().width();
			s.execute("tap " + x + " " + y);
			Assert.Equal(pos + 1, s.hero.getPos());
			Assert.True(Camera.main.GetComponent<CameraFollowChar>().enabled);
			Assert.Equal(s.hero.transform.position.x, cam.position.x);
			Play.noErrors();
		}

		static void touch(Vector2 at, TouchPhase phase, bool pressed)
		{
			// Each call injects one touch and the matching mouse state, then runs exactly one
			// frame.
			Player.SetTouches(new[] { new Touch { position = at, phase = phase } });
			Player.SetMouse(at, pressed);
			Player.RunFrame();
		}

		[Fact]
		public void dragAndPinchMoveTheCameraUntilTheZoomLevelChanges()
		{
			var s = Play.newGame(1);
			s.execute("wait 4");
			s.execute("drag l");
			Assert.Contains("hero at (3,4)  HP 30/30  camera at (6,4) size 2.3", s.show());
			s.execute("click RestButton");
			Assert.Contains("camera at (6,4) size 2.3", s.show());
			// ZoomButton recentres the camera on the hero at (3,4) with size 4.3; two pinch-outs
			// reach 14 and one pinch-in brings it to 7.
			s.execute("click ZoomButton");
			Assert.Contains("camera at (3,4) size 4.3", s.show());
			s.execute("pinch out");
			s.execute("pinch out");
			Assert.Contains("camera at (3,4) size 14", s.show());
			s.execute("pinch in");
			Assert.Contains("camera at (3,4) size 7", s.show());
			s.execute("click BagButton");
			// With the bag panel open, a drag leaves the camera where it was.
			s.execute("drag l");
			Assert.Contains("camera at (3,4) size 7", s.show());
			Play.noErrors();
		}
	}
}
