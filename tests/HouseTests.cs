/*
 * Checks covers that hide while the cat is inside them, houses whose cover parts open and redirect
 * the camera, and how the camera blends between the cat and a house view. The House helper builds
 * a house with one trigger part at floor level and a view target 2 above it.
 */
using UnityEngine;
using Xunit;

public class HouseTests {

	/// <summary>
	/// A house with one cover part and its view target; the part is a trigger with a Contact.
	/// </summary>
	static CombinedCovers House(string name, float x) {
		GameObject house = new GameObject(name);
		house.transform.position = new Vector3(x, 0.5f, 0);
		CombinedCovers covers = house.AddComponent<CombinedCovers>();
		covers.houseViewTarget = new GameObject("View").transform;
		covers.houseViewTarget.parent = house.transform;
		covers.houseViewTarget.localPosition = new Vector3(0, 2, 0);
		// The part spans x-0.5 to x+0.5 and 0 to 1, so a cat placed at the house's x is inside it.
		GameObject part = Scenes.Box("Part", new Vector3(x, 0.5f, 0), new Vector3(1, 1, 1), true);
		// The part is parented under the house, where it is later read as coverParts[0].
		part.transform.parent = house.transform;
		part.AddComponent<Contact>().detectCat = true;
		return covers;
	}

	[Fact]
	public void CoverHidesWhileTheCatIsInside() {
		Renderer cover = null;
		Game.Play(() => {
			GameObject go = Scenes.Zone("Cover", new Vector3(-5, 0.5f, 0), new Vector3(1, 1, 1));
			go.AddComponent<Cover>();
			cover = go.renderer;
		});
		Assert.True(cover.enabled);
		Game.Place(-5, 0.01f);
		Assert.False(cover.enabled);
		Game.Place(-7, 0.01f);
		Assert.True(cover.enabled);
	}

	[Fact]
	public void HouseUncoversTurnsTheCameraAndCoversAgainAfterTheCatLeaves() {
		CombinedCovers house = null;
		Game.Play(() => house = House("House", -5));
		SmoothCamera camera = Camera.main.GetComponent<SmoothCamera>();
		Renderer part = house.coverParts[0].renderer;
		Game.Place(-5, 0.01f);
		Assert.False(part.enabled);
		Assert.Same(house.houseViewTarget, camera.CurrentHouseViewTarget);
		// Entering the house hands its view target to the camera and sets the camera's follow
		// share to 0.4.
		Assert.Equal(0.4f, camera.moveWithCat);

		// The cat is moved by its transform with only 10 frames, unlike Place, to expose the
		// delay: the part stays hidden at 10 frames and shows again by 35.
		CatNew.CAT.transform.position = new Vector3(-6.5f, 0.01f, 0);
		Engine.Frames(10);
		Assert.False(part.enabled);
		Engine.Frames(25);
		Assert.True(part.enabled);
		Assert.Null(camera.CurrentHouseViewTarget);
	}

	[Fact]
	public void HouseAlsoOpensItsNeighbours() {
		CombinedCovers house = null, other = null;
		Game.Play(() => {
			house = House("House", -5);
			other = House("Other", -8);
			// With the other house listed in alsoOpen, entering this one opens that one too, and
			// leaving closes it again within 60 frames.
			house.alsoOpen = new CombinedCovers[] { other };
		});
		Renderer otherPart = other.coverParts[0].renderer;
		Assert.True(otherPart.enabled);
		Game.Place(-5, 0.01f);
		Assert.False(otherPart.enabled);
		Game.Place(-2, 0.01f);
		Engine.Frames(60);
		Assert.True(otherPart.enabled);
	}

	[Fact]
	public void LevelExitHouseEndsTheLevel() {
		Game.Load(Scenes.Menu, () => { Scenes.Level(); House("Exit", -5).levelExit = true; }, Scenes.End, Scenes.Level, Scenes.End);
		GUILayout.Click("Play");
		Engine.Frames(30);
		Game.Place(-5, 0.01f);
		// Entering the exit house loads scene 2, the End scene.
		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("Level Complete!", Game.Screen);
	}

	[Fact]
	public void CameraFollowsTheCatOrTheHouseView() {
		Game.Play();
		Transform camera = Camera.main.transform;
		Game.Place(-6, 0.01f);
		Engine.Frames(100);
		Assert.Equal(-6, camera.position.x, 1);
		Assert.Equal(0.01f, camera.position.y, 1);
		Assert.Equal(-10, camera.position.z);

		SmoothCamera smooth = camera.GetComponent<SmoothCamera>();
		Transform view = new GameObject("View").transform;
		view.position = new Vector3(-2, 3, 0);
		smooth.CurrentHouseViewTarget = view;
		smooth.moveWithCat = 0.5f;
		Engine.Frames(100);
		// With moveWithCat at 0.5 the camera sits halfway between the cat and the view: x is
		// 0.5·-6 + 0.5·-2 = -4, y is 0.5·0.01 + 0.5·3 ≈ 1.5, and z stays -10.
		Assert.Equal(-4, camera.position.x, 1);
		Assert.Equal(1.5f, camera.position.y, 1);
		Assert.Equal(-10, camera.position.z);
	}
}
