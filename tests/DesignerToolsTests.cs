/*
 * Drives designer and debug scripts through the simulated host. Each test builds its scene from
 * new GameObjects, steps frames or seconds, and then checks positions, saved data or the loaded
 * level name. At and Put place objects. MovingCar gives known values to record: a car at (10, 2,
 * 0) with gravity off, a fixed velocity and a 30 degree z rotation. The tests cover track and
 * trajectory recording and playback, corner-click win and reload buttons, level select, save reset
 * buttons, screen-aspect scripts and camera-following decorations.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Designer and debug tools, and the scripts that fit the scene to the screen (issue 14).</summary>
public class DesignerToolsTests : GameTest
{
	static Transform At(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go.transform;
	}

	static T Put<T>(string name, Vector3 position) where T : Component
	{
		return At(name, position).gameObject.AddComponent<T>();
	}

	static Rigidbody MovingCar(Vector3 velocity)
	{
		Rigidbody car = Put<Rigidbody>("Car", new Vector3(10, 2, 0));
		// With gravity off the set velocity holds, so x grows by exactly 10 each second in both
		// recorder tests.
		car.useGravity = false;
		car.velocity = velocity;
		car.rotation = Quaternion.Euler(0, 0, 30);
		return car;
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void RecordedTrackIsServedByTrackDataAndSplitsFollowThePlayer()
	{
		SaveTrackData recorder = Put<SaveTrackData>("Recorder", Vector3.zero);
		recorder.target = MovingCar(new Vector3(10, 2, 0));
		recorder.interval = 0.5f;
		recorder.data = new GameObject("Slice").AddComponent<TrackSlice>();
		// With one sample every 0.5 s from the start, 2.2 s gives samples at 0, 0.5, 1, 1.5 and 2
		// s; a sixth would need 2.5 s.
		Host.RunSeconds(2.2f);
		recorder.enabled = false;

		TrackPoint[] points = recorder.data.points;
		Assert.Equal(5, points.Length);
		Assert.Equal(new Vector2(10, 2), points[0].position);
		// Samples keep only x and y, so the (10, 2, 0) velocity is stored as (10, 2), and the z
		// rotation is stored as angle.
		Assert.Equal(new Vector2(10, 2), points[3].velocity);
		Assert.Equal(30f, points[3].angle, 3);
		// At 10 units per second, each 0.5 s interval moves x by 5; the range allows half a unit
		// either way.
		for (int i = 1; i < points.Length; i++) Assert.InRange(points[i].position.x - points[i - 1].position.x, 4.5f, 5.5f);

		TrackData track = new GameObject("Track").AddComponent<TrackData>();
		TrackSlice branch = new GameObject("Branch").AddComponent<TrackSlice>();
		branch.points = new[] { new TrackPoint { position = new Vector2(40, -10) } };
		branch.correspondingTrackPiece = branch.transform;
		recorder.data.correspondingTrackPiece = recorder.data.transform;
		track.slices = new[] { recorder.data, branch };
		// One frame lets TrackData start; it numbers slices by their place in slices, so the
		// branch, which comes second, gets 1.
		Host.Frame();
		Assert.Equal(1, branch.sliceIndex);

		// The query lies 0.5 from points[2], since (0.4, -0.3) has length 0.5, and resolves to
		// slice 0, point 2.
		TrackSimulatedPosition at = track.GetBestTrackPoint(null, points[2].position + new Vector2(0.4f, -0.3f));
		Assert.Equal(new[] { 0, 2 }, new[] { at.sliceIndex, at.pointIndex });
		int steps = 0;
		while (track.Tick(at)) steps++;
		Assert.Equal(2, steps);
		Assert.Same(points[4], track.GetTrackPoint(at));

		// A split at point 1: a rival keeps to the player's piece, whichever side the player is on.
		points[1].splitPointSliceIndex = 1;
		points[1].splitPointPointIndex = 0;
		for (int i = 0; i < 20; i++)
		{
			TrackSimulatedPosition stay = new TrackSimulatedPosition { pointIndex = 1 };
			// The player's piece is slice 0's own transform, so the rival passes the split at
			// point 1 and goes on to slice 0, point 2; with the branch's piece it jumps to slice
			// 1, point 0.
			Assert.True(track.Tick(stay, recorder.data.transform, 1f));
			Assert.Equal(new[] { 0, 2 }, new[] { stay.sliceIndex, stay.pointIndex });
			TrackSimulatedPosition turn = new TrackSimulatedPosition { pointIndex = 1 };
			Assert.True(track.Tick(turn, branch.transform, 1f));
			Assert.Equal(new[] { 1, 0 }, new[] { turn.sliceIndex, turn.pointIndex });
		}
	}

	[Fact]
	public void TrajectoryIsRecordedThenReplayedOntoACar()
	{
		TrajectoryData data = new GameObject("Trajectory").AddComponent<TrajectoryData>();
		// Scene data never holds null entries for a serialized class.
		for (int i = 0; i < TrajectoryData.MAX_POINTS; i++) data.respawnPoints[i] = new AIRespawnPoints();
		SaveTrajectory recorder = Put<SaveTrajectory>("Recorder", Vector3.zero);
		recorder.target = MovingCar(new Vector3(10, 0, 0));
		recorder.data = data;
		Host.RunSeconds(1.2f);
		recorder.recording = false;
		Host.RunSeconds(0.5f);
		// Point 0 is the start, (10, 2, 0), and point 2 is 1 s later at x near 20. Point 3 would
		// fall at 1.5 s, after recording stopped at 1.2 s, so it stays zero.
		Assert.Equal(new Vector3(10, 2, 0), data.respawnPoints[0].position);
		Assert.InRange(data.respawnPoints[2].position.x, 19.5f, 20.5f);
		Assert.Equal(Vector3.zero, data.respawnPoints[3].position);

		// Kinematic and far from the recorded path, so a match with point 0 after one frame can
		// only come from playback.
		Rigidbody ghost = Put<Rigidbody>("Ghost", new Vector3(0, 50, 0));
		ghost.isKinematic = true;
		SaveTrajectory player = Put<SaveTrajectory>("Player", Vector3.zero);
		player.recording = false;
		player.target = ghost;
		player.data = data;
		Host.Frame();
		Near(data.respawnPoints[0].position, ghost.position);
		// After 1.1 s of playback the ghost must sit on point 2, recorded at 1 s, with its
		// velocity and 30 degree roll.
		Host.RunSeconds(1.1f);
		Near(data.respawnPoints[2].position, ghost.position);
		Assert.Equal(new Vector3(10, 0, 0), ghost.velocity);
		Assert.Equal(30f, ghost.rotation.eulerAngles.z, 3);
	}

	[Fact]
	public void CornerClicksWinTheRaceAndReloadTheFirstLevel()
	{
		Host.Levels = new[] { "Track1", "Track2" };
		Host.SetScreen(800, 600);
		SinglePlayerRaceControl race = Put<SinglePlayerRaceControl>("FinishLine", new Vector3(300, 0, 0));
		// The race control is disabled, so only the win button acts on it; winning moves the
		// player to this object's position, (300, 0, 0).
		race.enabled = false;
		GameObject player = new GameObject("Player");
		race.cars = new[] { player };
		new GameObject("Win").AddComponent<WinTheRaceButton>();
		new GameObject("Reload").AddComponent<ReloadLevelButton>();
		GameObject gc = new GameObject("GC");
		gc.AddComponent<GCCaller>();
		Host.Frame();

		// A click at (700, 590) misses the win button's corner and changes nothing; (790, 590)
		// hits it and wins without loading any level.
		Host.ClickMouse(0, new Vector3(700, 590, 0));
		Host.Frame();
		Assert.Equal(Vector3.zero, player.transform.position);
		Host.ClickMouse(0, new Vector3(790, 590, 0));
		Host.Frame();
		Assert.Equal(new Vector3(300, 0, 0), player.transform.position);
		Assert.Equal("", Application.loadedLevelName);

		// Likewise, (100, 400) misses the reload button, and (100, 500) loads Track1, the first
		// entry of Host.Levels.
		Host.ClickMouse(0, new Vector3(100, 400, 0));
		Host.Frame();
		Assert.Equal("", Application.loadedLevelName);
		Host.ClickMouse(0, new Vector3(100, 500, 0));
		Host.Frame();
		Assert.Equal("Track1", Application.loadedLevelName);
		// A Unity object destroyed by the load compares equal to null.
		Assert.True(race == null);

		// The garbage collector caller outlives the load and keeps collecting.
		int collections = System.GC.CollectionCount(2);
		Host.RunSeconds(1.1f);
		Assert.True(gc != null);
		Assert.True(System.GC.CollectionCount(2) > collections);
	}

	[Fact]
	public void TestLevelSelectLoadsTheChosenLevelWithItsRace()
	{
		Host.Levels = Enumerable.Range(1, 9).Select(i => "Track" + i).ToArray();
		RaceSettings settings = new GameObject("RaceSettings").AddComponent<RaceSettings>();
		settings.SetRaceDefinition(new GameObject("Race").AddComponent<RaceDefinition>());
		new GameObject("Select").AddComponent<TestLevelSelect>();
		Host.Frame();
		Host.ClickGUI("Level 2");
		Host.Frame();
		// The button labelled Level 2 loads build index 3, which is Track4 in the nine-level list,
		// and stores that same index in the race definition.
		Assert.Equal("Track4", Application.loadedLevelName);
		Assert.Equal(3, RaceSettings.Instance.raceDefinition.levelIndex);
	}

	[Fact]
	public void ResetButtonsClearTheSaveOrUnlockTheBossesAndReload()
	{
		Host.Levels = new[] { "Menu", "Garage" };
		Host.LoadLevelNow("Garage");
		ValteRixPlayerPrefs.SetInt("Money", 500);
		ValteRixPlayerPrefs.Save();
		new GameObject("Reset").AddComponent<ResetPlayerPrefsButton>();
		Host.Frame();
		Host.ClickGUI("Reset Game");
		Host.Frame();
		Assert.False(ValteRixPlayerPrefs.HasKey("Money"));
		Assert.Empty(Object.FindObjectsOfType(typeof(ResetPlayerPrefsButton)));

		GarageGUI garage = new GameObject("Garage").AddComponent<GarageGUI>();
		garage.enabled = false;
		garage.ownedParts = Enumerable.Range(0, 12).Select(i => new CarOwnedData { isCarOwned = i == 0 }).ToArray();
		new GameObject("Reset").AddComponent<ResetPlayerPrefsButton>();
		Host.Frame();
		Host.ClickGUI("Unlock Bosses");
		Host.Frame();
		Assert.True(garage == null);
		// The garage object was destroyed, so Unlock Bosses reloaded the level. Reading back from
		// the file shows the saved result: cars 8, 9 and 10 are now owned, car 0 stays owned, and
		// cars 7 and 11 stay locked.
		DropSaveFromMemory();
		CarOwnedData[] owned = Serialization.LoadCarOwnedData();
		Assert.Equal(new[] { true, false, true, true, true, false },
			new[] { 0, 7, 8, 9, 10, 11 }.Select(i => owned[i].isCarOwned).ToArray());
	}

	[Theory]
	[InlineData(1024, 768, 5.625f, 5f, 1f, 9f)]
	[InlineData(1280, 720, 4.21875f, 4.21875f, 0.84375f, 8f)]
	public void ScreenAdaptationFollowsTheAspect(int width, int height, float changedSize, float bothZoom, float scale, float portedX)
	{
		Host.SetScreen(width, height);
		GameObject main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		main.AddComponent<CameraChangeSizeOnRatio>();
		// delta is the size change: 0.625 at 1024x768 and -0.78125 at 1280x720. Both changedSize
		// values equal 5 * 1.5 * height / width, the rule the horizontal camera is also held to.
		float delta = changedSize - 5f;
		Camera both = new GameObject("Both").AddComponent<Camera>();
		both.gameObject.AddComponent<CameraZoomOnRatio>();
		Camera horizontal = new GameObject("Horizontal").AddComponent<Camera>();
		// The object is inactive while CameraZoomOnRatio is added and set to HorizontalMatch, so
		// the script first runs after reactivation, with the scheme already chosen.
		horizontal.gameObject.active = false;
		horizontal.gameObject.AddComponent<CameraZoomOnRatio>().zoomType = CameraZoomOnRatio.ZoomScheme.HorizontalMatch;
		horizontal.gameObject.active = true;
		At("Ported", new Vector3(8, 1, 2)).gameObject.AddComponent<PortingProportionalX>();
		Transform resized = At("Resized", Vector3.zero);
		resized.localScale = new Vector3(2, 1, 1);
		resized.gameObject.AddComponent<ResizeByRatio>();
		SetXYByDeltaInCamera xy = Put<SetXYByDeltaInCamera>("XY", new Vector3(1, 1, 3));
		xy.factorX = 1;
		xy.factorY = -2;
		Put<SetYByDeltaInCamera>("Y", new Vector3(4, 4, 4)).factor = 2;
		Host.Frame();

		Assert.Equal(changedSize, main.camera.orthographicSize, 4);
		Assert.Equal(delta, CameraChangeSizeOnRatio.GetDelta(), 4);
		// The both-axes camera expects the smaller of 5 and 7.5 * height / width: 5 at 4:3 and
		// 4.21875 at 16:9. scale is that size over 5, 1 and 0.84375.
		Assert.Equal(bothZoom, both.orthographicSize, 4);
		Assert.Equal(5f * 1.5f * height / width, horizontal.orthographicSize, 4);
		Assert.Equal(portedX, GameObject.Find("Ported").transform.position.x, 4);
		Near(new Vector3(2 * scale, scale, scale), resized.localScale);
		// The XY script moves its start by factor times delta: x by delta, y by -2 * delta, z
		// unchanged. The Y script ends at (0, 2 * delta, 0) and does not keep its (4, 4, 4) start.
		Near(new Vector3(1 + delta, 1 - 2 * delta, 3), xy.transform.localPosition);
		Near(new Vector3(0, 2 * delta, 0), GameObject.Find("Y").transform.localPosition);
	}

	[Fact]
	public void DecorationsFollowTheCameraAndTheirTargets()
	{
		Camera cam = Put<Camera>("Main Camera", new Vector3(35, 4, -10));
		ScrollingBackground background = Put<MeshRenderer>("Background", Vector3.zero).gameObject.AddComponent<ScrollingBackground>();
		background.mainCamera = cam;
		background.maxY = 0.3f;
		background.relativeOffset = 0.1f;
		CameraRail rail = Put<CameraRail>("Rail", new Vector3(100, 5, 0));
		rail.rail = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 2));
		Transform a = At("A", new Vector3(0, 0, 5)), b = At("B", new Vector3(10, 0, 5));
		Transform look = At("Look", new Vector3(3, 10, 0));
		CarMovablePart part = Put<CarMovablePart>("Part", new Vector3(0, 0, 2));
		part.targetPosition = a;
		part.secondaryTarget = b;
		part.secondaryWeight = 0.3f;
		part.targetLookAt = look;
		ConstantWheelRotation wheel = Put<ConstantWheelRotation>("Wheel", Vector3.zero);
		Host.Frame();

		// The expected 0.5 matches camera x 35 times relativeOffset 0.1, which is 3.5, with its
		// whole part dropped.
		Assert.Equal(0.5f, background.renderer.material.mainTextureOffset.x, 4);
		Near(new Vector3(35, 7, 100), background.transform.position);
		Near(new Vector3(15, 10, 10), background.transform.localScale);
		// At x 105 the height is the rail's y of 5 plus the curve at 105 - 100 = 5. Keyframes
		// built from time and value have flat tangents, so halfway between 0 and 2 the curve gives
		// 1, which makes 6.
		Assert.Equal(6f, rail.GetHeightAt(105), 4);
		rail.RecalculateMinMax();
		// minX and maxX are the rail's x plus the first and last key times: 100 + 0 and 100 + 10.
		Assert.Equal(new[] { 100f, 110f }, new[] { rail.minX, rail.maxX });
		// The part goes 0.3 of the way from A to B, to x 3, but keeps its own z of 2 rather than
		// the targets' 5.
		Near(new Vector3(3, 0, 2), part.transform.position);
		// Its right axis points at Look within the xy plane: (3, 10) lies straight above (3, 0),
		// which gives up.
		Near(Vector3.up, part.transform.right);

		// After a stop request the wheel must halt within 2.1 s, stay still, and rest on a
		// multiple of 90 degrees.
		wheel.SendMessage("OnStopRequest");
		Host.RunSeconds(2.1f);
		Assert.False(wheel.isRotating);
		float y = wheel.transform.eulerAngles.y;
		Host.RunSeconds(0.5f);
		Assert.Equal(y, wheel.transform.eulerAngles.y);
		Assert.Equal(0f, Mathf.Repeat(Mathf.Round(y), 90f));
	}
}
