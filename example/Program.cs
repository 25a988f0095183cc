// Plays the engine's part: builds the first scene, fills each level as it loads, and runs frames of a second.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Each level gets two snowmen, at x 2 and 4, one plain snowball and the TNT one.
Levels levels = Example.Build(2, 2);
string shown = "";
void Run(int seconds){
	for (int i = 0; i < seconds; i++){
		Engine.Frame(1);
		// Engine.Frame sets deltaTime to its argument, so each frame is one second; a line is
		// logged only when it differs from the last one logged.
		string now = levels.state + ", snapshot " + AudioMixerSnapshot.current?.name + ", " + (levels.text.gameObject.activeSelf ? levels.text.text : "no text");
		if (now != shown){
			Debug.Log("State: " + now);
			shown = now;
		}
	}
}

Run(6);
// Explodes the TNT snowball that the most recent load made.
Example.tnt.ExplodeBall();
Run(13);
// FindGameObjectsWithTag returns a new array, so removing objects from the engine list inside the
// loop leaves it intact.
foreach (GameObject snowball in GameObject.FindGameObjectsWithTag("Snowball")){
	Object.Destroy(snowball);
}
Run(11);
Engine.Frame(1, KeyCode.Alpha1);
// Engine.Frame sends only Update and OnGUI, so gizmos are drawn once by hand.
Engine.Send("OnDrawGizmos");

public static class Example {
	public static TNTsnowball tnt;

	public static GameObject Snowman(float x){
		GameObject snowman = new GameObject("Snowman") { tag = "Snowman" };
		snowman.transform.position = new Vector3(x, 0, 0);
		snowman.AddComponent<Collider>();
		snowman.AddComponent<Rigidbody>();
		snowman.AddComponent<Health>().health = 50;
		return snowman;
	}

	// The first scene; each level loads with snowmen, a friendly snowman and snowballs, the last one TNT.
	public static Levels Build(int snowmen, int snowballs){
		Levels levels = new GameObject("Levels").AddComponent<Levels>();
		levels.levels = new[] { "Meadow", "Forest" };
		levels.text = new GameObject("Text").AddComponent<Text>();
		// LoadScene removes every object not marked kept, so this keeps the text across level
		// loads.
		Object.DontDestroyOnLoad(levels.text.gameObject);
		levels.musicSnapshot = new AudioMixerSnapshot { name = "music" };
		levels.victorySnapshot = new AudioMixerSnapshot { name = "victory" };
		levels.loserSnapshot = new AudioMixerSnapshot { name = "loser" };
		levels.victoryGroup = new AudioMixerGroup();
		levels.fireworksGroup = new AudioMixerGroup();
		levels.loserMusicGroup = new AudioMixerGroup();
		levels.victoryMusic = new AudioClip();
		levels.fireworksMusic = new AudioClip();
		levels.loserMusic = new AudioClip { length = 2 };
		levels.firework = new GameObject("Firework");
		levels.fireworkLocations = new[] { new Vector3(-5, 0, 10), new Vector3(5, 0, 10) };
		GameObject aftermath = new GameObject("Aftermath");
		// Runs after each LoadScene has cleared the scene. The loop makes snowballs - 1 plain
		// snowballs and the TNT one completes the count; with zero, none is made and tnt keeps its
		// earlier value.
		SceneManager.sceneLoaded = scene => {
			for (int i = 1; i <= snowmen; i++){
				Snowman(i * 2);
			}
			new GameObject("Friend") { tag = "FriendlySnowman" };
			for (int i = 1; i < snowballs; i++){
				new GameObject("Snowball") { tag = "Snowball" };
			}
			if (snowballs > 0){
				tnt = new GameObject("TNT snowball") { tag = "Snowball" }.AddComponent<TNTsnowball>();
				tnt.radius = 5;
				tnt.power = 10;
				tnt.TNTsnowballAftermath = aftermath;
			}
		};
		return levels;
	}
}
