/*
 * Drives the example levels through the stub engine in whole one-second frames and checks the
 * state, scene name, text, mixer snapshot, audio sources and printed output at set seconds. The
 * constructor sends console output to a StringWriter and empties the engine's object list, so each
 * fact starts with no objects. The HUD and gizmo facts read that captured text, since the stub
 * prints Debug, GUI and Gizmos calls to the console. Sounds gathers every AudioSource in the scene
 * so a fact can compare all sounds at once.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

// One class: the stand-in's state is static, so the tests run one at a time.
public class GameTests {
	StringWriter output = new StringWriter();
	Levels levels;

	public GameTests(){
		System.Console.SetOut(output);
		Engine.objects.Clear();
	}

	void Run(int seconds){
		for (int i = 0; i < seconds; i++){
			Engine.Frame(1);
		}
	}

	/// <summary>
	/// Each source becomes a boxed tuple of clip, mixer group, isPlaying and loop, in engine-list
	/// order, so it compares by value with an object array of such tuples.
	/// </summary>
	object[] Sounds() => Engine.objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null).Select(s => (object)(s.clip, s.outputAudioMixerGroup, s.isPlaying, s.loop)).ToArray();

	[Fact]
	public void FirstLaunchHidesTextAndLoadsLevel0(){
		levels = Example.Build(1, 1);
		Run(1);
		Assert.False(levels.text.gameObject.activeSelf);
		Assert.Equal("Meadow", SceneManager.scene);
		Assert.Contains(levels.gameObject, Engine.objects);
	}

	[Fact]
	public void WinCelebratesThenLoadsNextLevelAndWrapsToFirst(){
		levels = Example.Build(0, 1);
		Run(6);
		Assert.Equal(Levels.State.PLAYING, levels.state);
		Run(1);
		Assert.Equal("You win!", levels.text.text);
		Assert.True(levels.text.gameObject.activeSelf);
		Assert.Equal(new object[] { (levels.victoryMusic, levels.victoryGroup, true, false), (levels.fireworksMusic, levels.fireworksGroup, true, false) }, Sounds());
		Assert.Same(levels.victorySnapshot, AudioMixerSnapshot.current);
		// Quaternion in the stub keeps only its forward axis, so a firework facing up has
		// rotation.forward equal to Vector3.up.
		Assert.Equal(levels.fireworkLocations.Select(at => (at, Vector3.up)), Engine.objects.Where(o => o.name == "Firework").Select(o => (o.transform.position, o.transform.rotation.forward)));
		Run(4);
		Assert.Equal(Levels.State.WIN, levels.state);
		Run(1);
		Assert.Same(levels.musicSnapshot, AudioMixerSnapshot.current);
		Assert.Equal("Forest", SceneManager.scene);
		Run(12);
		Assert.Equal("Meadow", SceneManager.scene);
	}

	[Fact]
	public void LossWaitsForSnowballsInFlightThenPlaysLoserMusicAndReloads(){
		levels = Example.Build(1, 0);
		Run(11);
		// Object.Destroy takes the snowman out of the engine list at once, so the next frame
		// already finds no snowman.
		Object.Destroy(GameObject.FindGameObjectsWithTag("Snowman")[0]);
		Run(1);
		Assert.Equal(Levels.State.WIN, levels.state);
		Run(17);
		Assert.Equal(Levels.State.WAIT_FOR_LOSING, levels.state);
		Run(1);
		Assert.Equal("RIP", levels.text.text);
		Assert.Same(levels.loserSnapshot, AudioMixerSnapshot.current);
		Assert.Equal(new object[] { (levels.loserMusic, levels.loserMusicGroup, true, false) }, Sounds());
		Run(3);
		Assert.Equal(Levels.State.LOSE, levels.state);
		Run(1);
		Assert.Equal(Levels.State.INIT, levels.state);
		Assert.Equal("Forest", SceneManager.scene);
		Assert.Empty(Sounds());
	}

	[Fact]
	public void LevelKeyLoadsThatLevel(){
		levels = Example.Build(1, 1);
		Run(1);
		// Alpha2 held for one frame loads the second name in levels, Forest.
		Engine.Frame(1, KeyCode.Alpha2);
		Assert.Equal("Forest", SceneManager.scene);
	}

	[Fact]
	public void HudCountsAndGizmosMarkFireworks(){
		levels = Example.Build(2, 1);
		Run(1);
		Engine.Send("OnDrawGizmos");
		// Build(2, 1) makes two snowmen, one friend and only the TNT snowball, since the
		// plain-snowball loop runs zero times for one snowball.
		Assert.Contains("Snowmans: 2\nFriendlySnowmans: 1\nSnowballs: 1", output.ToString());
		Assert.Contains("cube (1, 1, 1) at (-5, 0, 10)\nGizmo: yellow cube (1, 1, 1) at (5, 0, 10)", output.ToString());
	}

	[Fact]
	public void TntExplosionHurtsAndPushesSnowmenInRange(){
		levels = Example.Build(1, 1);
		Run(1);
		// The level's snowmen stand at x 2 and 4, and the TNT snowball stays at the origin, so
		// with radius 5 near is 2 away and in range while far at x 10 is out.
		GameObject near = GameObject.FindGameObjectsWithTag("Snowman")[0], far = Example.Snowman(10);
		TNTsnowball tnt = Example.tnt;
		tnt.ExplodeBall();
		Assert.Equal(0f, near.GetComponent<Health>().health);
		Assert.Equal(50f, far.GetComponent<Health>().health);
		Vector3 push = near.GetComponent<Rigidbody>().velocity;
		// Snowman and blast both lie at y 0, so a positive y can only come from the upwards
		// modifier lowering the blast point.
		Assert.True(push.x > 0 && push.y > 0);
		Assert.Equal(default, far.GetComponent<Rigidbody>().velocity);
		Assert.Equal("Aftermath", Engine.objects.Last().name);
		Assert.DoesNotContain(tnt.gameObject, Engine.objects);
		Assert.Contains("TNT Snowball Explode", output.ToString());
		// Health removes near in this Update because its health is 0.
		Engine.Frame(1);
		Assert.DoesNotContain(near, Engine.objects);
		Assert.Contains(far, Engine.objects);
	}
}
