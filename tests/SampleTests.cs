/*
 * Jobs of (a), the sample and debug scripts, in the "samples" scene: the square map sample with
 * its camera, the door, the tweened sphere and the lizards' IMGUI panel.
 */
using UnityEngine;
using Xunit;

public class SampleTests
{
	/// <summary>
	/// Tile colours mark the path state: green for the start, yellow for the end, black for a
	/// blocked tile.
	/// </summary>
	static Color Tile(int i) { return Game.Get<Renderer>("/MySquareMap/Tile " + i).material.color; }

	[Fact]
	public void TheMapMarksStartEndAndAPathAroundBlockedTiles()
	{
		using (var game = new Game(true, scene: "samples"))
		{
			Transform camera = Game.Find("/Main Camera").transform;
			Assert.Equal(0f, Vector3.Distance(new Vector3(2f, 0f, -8f), camera.position), 3);	// on the map's centre
			// Holding LeftArrow for half a second turns the camera to a yaw of 50 while it stays
			// 10 units from (2, 0, 2), so it circles that point.
			game.Do("key LeftArrow 0.5");
			Assert.Equal(50f, camera.eulerAngles.y, 1);
			Assert.Equal(10f, Vector3.Distance(new Vector3(2f, 0f, 2f), camera.position), 3);

			// A tap sets the start on tile 0 and a right tap sets the end on tile 4. The distance
			// reads 4 and four path markers are laid.
			game.Do("tap /MySquareMap/Tile 0", "rtap /MySquareMap/Tile 4");
			Assert.Equal(Color.green, Tile(0));
			Assert.Equal(Color.yellow, Tile(4));
			Assert.Equal("4", SampleGUI.Instance.distance);
			Assert.Equal(4, Game.Find("/PathMarkers").transform.childCount);

			game.Do("tap /PathMarkers/PathMarker(Clone)");	// no node: nothing changes
			Assert.Equal(Color.green, Tile(0));
			Assert.Equal(4, Game.Find("/PathMarkers").transform.childCount);

			// With Block tiles chosen in the panel, blocking tile 2 turns it black, and the detour
			// raises the markers from 4 to 6.
			game.Do("gui Block tiles", "tap /MySquareMap/Tile 2");
			Assert.Equal(Color.black, Tile(2));
			Assert.Equal(6, Game.Find("/PathMarkers").transform.childCount);
			game.Do("tap /MySquareMap/Tile 4");	// the end blocked is no longer the end
			Assert.Equal(Color.black, Tile(4));
			Assert.Equal("0", SampleGUI.Instance.distance);
		}
	}

	[Fact]
	public void TheDoorHidesAndLinksItsNodes()
	{
		using (var game = new Game(true, scene: "samples"))
		{
			MySquareMap map = Game.Get<MySquareMap>("/MySquareMap");
			game.Do("tap /Door");
			Assert.Null(GameObject.Find("/Door"));
			// Tapping the door removes it, and the link from node 7 to node 12 then carries data
			// 0.
			Assert.Equal(0, map.grid[7].GetLinkData(12).data);
		}
	}

	[Fact]
	public void Sphere1MovesTowardItsGoal()
	{
		using (var game = new Game(true, scene: "samples"))
		{
			game.Do("wait 1.5");
			Vector3 p = Game.Find("/Sphere1").transform.position;
			// After 1.5 s the sphere is partway, with z between 1 and 6, and lies on the line x =
			// 2z/7, so it moves straight toward its goal.
			Assert.InRange(p.z, 1f, 6f);
			Assert.Equal(p.z * 2f / 7f, p.x, 3);
		}
	}

	[Fact]
	public void TheLizardButtonsPlayAndShow()
	{
		using (var game = new Game(true, scene: "samples"))
		{
			// The run button plays run on all three lizards. Button 02 scales only lizard b to one
			// and the other two to zero.
			game.Do("gui run");
			foreach (string lizard in new string[] { "a", "b", "c" })
				Assert.True(Game.Get<Animation>("/lizard_" + lizard + "_PF").IsPlaying("run"));
			game.Do("gui 02");
			Assert.Equal(Vector3.zero, Game.Find("/lizard_a_PF").transform.localScale);
			Assert.Equal(Vector3.one, Game.Find("/lizard_b_PF").transform.localScale);
			Assert.Equal(Vector3.zero, Game.Find("/lizard_c_PF").transform.localScale);
		}
	}
}
