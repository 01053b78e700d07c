/*
 * Checks the chain and follow props: chains that lay copies of a link between two ends and hide or
 * rebuild them as the span changes, a jointed chain that links rigidbodies and pulls its last link
 * toward a target, a copier of a target's position, and a goal that ends and restarts the level.
 * Link builds the link template, and Active counts the active objects under a parent.
 */
using UnityEngine;
using Xunit;

public class PropTests {

	static GameObject Link() {
		GameObject link = new GameObject("Link");
		link.transform.localScale = new Vector3(0.2f, 0.5f, 0.2f);
		link.AddComponent<Renderer>();
		return link;
	}

	static int Active(Transform parent) {
		int count = 0;
		// includeInactive is true so hidden links are found too, and the parent itself is left out
		// of the count.
		foreach (Transform t in parent.GetComponentsInChildren<Transform>(true)) {
			count += t != parent && t.gameObject.active ? 1 : 0;
		}
		return count;
	}

	[Fact]
	public void ChainLaysLinksBetweenItsEndsAndHidesThoseTheSpanNoLongerNeeds() {
		Chain chain = null;
		Game.Play(() => {
			chain = new GameObject("Chain").AddComponent<Chain>();
			chain.linkGraphic = Link();
			chain.chainBegin = new GameObject("Begin").transform;
			chain.chainEnd = new GameObject("End").transform;
			chain.chainEnd.position = new Vector3(0, 2, 0);
		});
		Assert.False(chain.linkGraphic.active);
		// The template itself is hidden, and the counts fit one link per 0.5 of span plus one: a
		// span of 2 gives 5, 1 gives 3 and 3 gives 7.
		Assert.Equal(5, Active(chain.chainBegin));
		chain.chainEnd.position = new Vector3(0, 1, 0);
		Engine.Frame();
		Assert.Equal(3, Active(chain.chainBegin));
		chain.chainEnd.position = new Vector3(0, 3, 0);
		Engine.Frame();
		Assert.Equal(7, Active(chain.chainBegin));
		chain.reset = true;
		Engine.Frame();
		// After reset, the begin holds exactly the 7 links the current span needs, hidden ones
		// included.
		Assert.Equal(7, chain.chainBegin.GetComponentsInChildren<Transform>(true).Length - 1);
	}

	[Fact]
	public void Chain3DSimpleLaysLinksAlongTheLineBetweenItsEnds() {
		Chain3DSimple chain = null;
		Game.Play(() => {
			chain = new GameObject("Chain").AddComponent<Chain3DSimple>();
			chain.linkGraphic = Link();
			chain.chainBegin = chain.transform;
			chain.chainEnd = new GameObject("End").transform;
			chain.chainEnd.position = new Vector3(1.3f, 0, 0);
		});
		// GetComponentsInChildren puts the root first, so index 1 is the first link and index 5
		// the last.
		Transform[] links = chain.chainBegin.GetComponentsInChildren<Transform>();
		Assert.Equal(5, links.Length - 1);
		// Over a span of 1.3 the links sit 0.325 apart from x 0.25, which puts the fifth at 0.25 +
		// 4·0.325 = 1.55.
		Assert.Equal(0.25f + 0.325f * 4, links[5].position.x, 2);
		Assert.Equal(0, links[5].position.y, 2);
		// Each link is turned so that its up direction points along the line, here +x.
		Assert.Equal(1, (links[1].rotation * Vector3.up).x, 3);
		chain.chainEnd.position = new Vector3(0.65f, 0, 0);
		Engine.Frame();
		Assert.Equal(3, Active(chain.chainBegin));
		// After chainBegin is moved to a new object and reset runs twice, no links are left under
		// the chain's own transform and 3 are rebuilt under the new begin.
		chain.chainBegin = new GameObject("Begin").transform;
		chain.reset = true;
		Engine.Frame();
		chain.reset = true;
		Engine.Frame();
		Assert.Equal(0, chain.transform.childCount);
		Assert.Equal(3, chain.chainBegin.GetComponentsInChildren<Transform>(true).Length - 1);
	}

	[Fact]
	public void Chain3DCreatesJointedLinksForwardsGravityAndItsLastLinkPullsToTheTarget() {
		Chain3D chain = null;
		Joint pole = null;
		Transform target = null;
		Game.Play(() => {
			GameObject root = new GameObject("Chain3D");
			root.AddComponent<Rigidbody>().isKinematic = true;
			root.rigidbody.useGravity = false;
			root.AddComponent<HingeJoint>();
			chain = root.AddComponent<Chain3D>();
			chain.linkCount = 3;
			chain.endForce = 5;
			chain.offset = new Vector3(0, 0.1f, 0);
			chain.forwardUseGravity = true;
			// With createLinks set, a linkCount of 3 gives the root plus two child links.
			chain.createLinks = true;
			pole = new GameObject("Pole").AddComponent<HingeJoint>();
			chain.pole = pole.transform;
			target = new GameObject("Target").transform;
			target.position = new Vector3(3, 0.4f, 0);
			chain.target = target;
		});
		Assert.Equal(2, chain.transform.childCount);
		Transform last = chain.transform.GetChild(1);
		Assert.Equal(0.4f, last.localPosition.y, 3);
		// The joints form a chain: the pole's hinge holds the root, the root's joint holds the
		// first link, and that link's joint holds the last.
		Assert.Same(chain.rigidbody, pole.connectedBody);
		Assert.Same(chain.transform.GetChild(0).rigidbody, chain.GetComponent<Joint>().connectedBody);
		Assert.Same(last.rigidbody, chain.transform.GetChild(0).GetComponent<Joint>().connectedBody);
		// Only the last link ends up without gravity and marked isLast; it is drawn past x 0.3
		// toward the target at x 3 while the first link stays at x 0.
		Assert.False(last.rigidbody.useGravity);
		Assert.True(last.GetComponent<Chain3D>().isLast);
		Assert.False(chain.isLast);
		Assert.True(last.position.x > 0.3f);
		Assert.Equal(0, chain.transform.GetChild(0).position.x, 3);
	}

	[Fact]
	public void CopyLocationFollowsItsTargetWithLockedAxesAndOffsets() {
		CopyLocation copy = null;
		Game.Play(() => {
			copy = new GameObject("Copy").AddComponent<CopyLocation>();
			copy.transform.position = new Vector3(0, 5, 0);
			copy.target = Engine.Find("Cat").transform;
			copy.lockY = true;
			copy.offsetY = 1;
			copy.offsetX = 1;
			copy.offsetZ = 2;
		});
		Game.Place(-6, 0.01f);
		// With the cat at (-6, 0.01, 0), x is -6 + 1, y stays 5 because it is locked and its
		// offset is not added, and z is 0 + 2.
		Assert.Equal(new Vector3(-5, 5, 2), copy.transform.position);
	}

	[Fact]
	public void GoalStopsTheCatShowsItsMessageAndRestartsOnJump() {
		// The goal zone spans x -5.25 to -4.75, so the cat placed at -5.2 is inside it; katze is
		// given the cat to stop.
		Game.Play(() => Scenes.Zone("Ziel", new Vector3(-5, 0.5f, 0), new Vector3(0.5f, 1, 1)).AddComponent<Ziel>().katze = Engine.Find("Cat").GetComponent<CatNew>());
		Game.Place(-5.2f, 0.01f);
		// Reaching the goal disables the cat component, leaves the idle animation playing and puts
		// the message on screen.
		Assert.False(CatNew.CAT.enabled);
		Assert.Equal("idle", CatNew.CAT.anim.current);
		Assert.Contains("Level abgeschlossen. Springen zum neustarten", Game.Screen);
		Engine.Tap("Jump");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void StartRestartsAtAnyTime() {
		// A goal with no cat assigned still restarts scene 0 when Start is tapped.
		Game.Play(() => new GameObject("Ziel").AddComponent<Ziel>());
		Engine.Tap("Start");
		Assert.Equal(0, Application.loadedLevel);
	}
}
