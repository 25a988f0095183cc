/*
 * Keeps one persistent level manager alive across scene loads and runs a timed state machine each
 * frame that moves play from a startup pause, through checks on objects tagged Snowman and
 * Snowball, to a win or loss. Win and Lose show a message, start mixer snapshots and new audio
 * sources, and Win spawns fireworks; after a delay Update calls LoadMap to reload or advance.
 * Every change to state resets stateTime, so each timeout counts from entering its state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;


public class Levels : MonoBehaviour {

	public string[] levels;
	public Vector3[] fireworkLocations;
	[Header("Audio Snapshots")]
	public AudioMixerSnapshot musicSnapshot;
	public AudioMixerSnapshot victorySnapshot;
	public AudioMixerSnapshot loserSnapshot;
	[Header("Audio Groups")]
	public AudioMixerGroup victoryGroup;
	public AudioMixerGroup fireworksGroup;
	public AudioMixerGroup loserMusicGroup;
	[Header("Audio Clips")]
	public AudioClip victoryMusic;
	public AudioClip fireworksMusic;
	public AudioClip loserMusic;
	[Header("Stuff")]
	public Text text;
	[Header("Prefabs")]
	public GameObject firework;
	public float stateTime;

	public enum State {
		INIT,
		PLAYING,
		WAIT_FOR_LOSING,
		LOSE,
		WIN,
		NEXT_LEVEL,
		RELOAD_LEVEL
	}

	/// <summary>
	/// Serialized backing value; code should assign through the state property so stateTime
	/// restarts.
	/// </summary>
	public State _state = State.INIT;
	public State state {
		get {
			return _state;
		}
		set {
			_state = value;
			stateTime = 0;
		}
	}

	/// <summary>
	/// -1 means no level has been loaded yet; any other value is an index into levels.
	/// </summary>
	public int currentLevel = -1;

	// Use this for initialization
	void Start () {
		state = State.INIT;
		text.gameObject.SetActive(false);
		// Keeps this manager, its timer and currentLevel when LoadMap replaces the scene.
		DontDestroyOnLoad(gameObject);
		// Only loads the first level when no index was preset, e.g. in the inspector.
		if (currentLevel == -1){
			LoadMap(0);
		}
	}

	/// <summary>
	/// Debug counters, recounted by tag search on every GUI event.
	/// </summary>
	void OnGUI() {
		GUI.color = Color.black;
      GUI.Label(new Rect(0, 0, 200, 100), "Snowmans: " + GameObject.FindGameObjectsWithTag("Snowman").Length);
      GUI.Label(new Rect(0, 20, 200, 100), "FriendlySnowmans: " + GameObject.FindGameObjectsWithTag("FriendlySnowman").Length);
      GUI.Label(new Rect(0, 40, 200, 100), "Snowballs: " + GameObject.FindGameObjectsWithTag("Snowball").Length);
	}
	
	// Update is called once per frame
	void Update () {
		stateTime += Time.deltaTime;
		switch (state){
			case State.INIT:{
				// Five-second grace period after a level starts before win or loss checks run.
				if (stateTime > 5){
					state = State.PLAYING;
				}
				break;
			}
			case State.PLAYING:{
				// The Snowman test comes first, so a frame with no snowmen and no snowballs counts
				// as a win.
				if (GameObject.FindGameObjectsWithTag("Snowman").Length == 0){
					Win();
					state = State.WIN;
				} else if (GameObject.FindGameObjectsWithTag("Snowball").Length == 0){
					state = State.WAIT_FOR_LOSING;
				}
				break;
			}
			case State.WAIT_FOR_LOSING:{
				if (GameObject.FindGameObjectsWithTag("Snowman").Length == 0){
					Win();
					state = State.WIN;
				} else if (stateTime > 5){
					Lose();
					state = State.LOSE;
				}
				break;
			}
			case State.LOSE:{
				// Waits for the loser clip plus one second, e.g. a 3.5 s clip reloads after 4.5 s.
				if (stateTime > loserMusic.length + 1){
					musicSnapshot.TransitionTo(1f);
					state = State.INIT;
					LoadMap(currentLevel);
				}
				break;
			}
			case State.WIN:{
				if (stateTime > 4){
					musicSnapshot.TransitionTo(1f);
					currentLevel++;
					// Wraps to the first level: with 3 levels, index 2 becomes 3, then 0.
					if (currentLevel >= levels.Length){
						currentLevel = 0;
					}
					LoadMap(currentLevel);
					state = State.INIT;
				}
				break;
			}
		}

		//Manual level indexing
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			LoadMap (0);
		} 
		else if (Input.GetKeyDown (KeyCode.Alpha2)) {
			LoadMap (1);
		} 
		else if (Input.GetKeyDown (KeyCode.Alpha3)) {
			LoadMap (2);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha4)) {
			LoadMap (3);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha5)) {
			LoadMap (4);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha6)) {
			LoadMap (5);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha7)) {
			LoadMap (6);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha8)) {
			LoadMap (7);
		} 
		else if (Input.GetKeyDown (KeyCode.Alpha9)) {
			LoadMap (8);
		} 
		else if (Input.GetKeyDown (KeyCode.Alpha0)) {
			LoadMap (9);
		} 
		else if (Input.GetKeyDown (KeyCode.F5)) {
			LoadMap (10);
		} 
	}

	public void Lose(){
		text.text = "RIP";
		text.gameObject.SetActive(true);

		loserSnapshot.TransitionTo(1f);
	
		// The audio object belongs to the current scene, so the next LoadMap removes it.
		GameObject loserAudio = new GameObject ("a3");
		loserAudio.AddComponent<AudioSource> ();
		loserAudio.GetComponent<AudioSource> ().playOnAwake = false;
		loserAudio.GetComponent<AudioSource> ().clip = loserMusic;
		loserAudio.GetComponent<AudioSource> ().outputAudioMixerGroup = loserMusicGroup;
		// Plays once, matching the LOSE wait that is timed from this clip's length.
		loserAudio.GetComponent<AudioSource> ().loop = false;
		loserAudio.GetComponent<AudioSource> ().Play ();


	}

	/// <summary>
	/// Sets currentLevel before loading so Update's reload and advance paths use the new index.
	/// </summary>
	public void LoadMap(int index){
		text.gameObject.SetActive(false);
		currentLevel = index;
		Debug.Log("Loading level: " + levels[currentLevel]);
		SceneManager.LoadScene(levels[currentLevel]);
	}

	public void Win(){
		text.text = "You win!";
		text.gameObject.SetActive(true);

		//Music and firework sounds
		GameObject victoryAudio = new GameObject ("a");
		victoryAudio.AddComponent<AudioSource> ();
		victoryAudio.GetComponent<AudioSource> ().playOnAwake = false;
		victoryAudio.GetComponent<AudioSource> ().clip = victoryMusic;
		victoryAudio.GetComponent<AudioSource> ().outputAudioMixerGroup = victoryGroup;
		victoryAudio.GetComponent<AudioSource> ().Play ();

		GameObject fireworksAudio = new GameObject ("a2");
		fireworksAudio.AddComponent<AudioSource> ();
		fireworksAudio.GetComponent<AudioSource> ().playOnAwake = false;
		fireworksAudio.GetComponent<AudioSource> ().clip = fireworksMusic;
		fireworksAudio.GetComponent<AudioSource> ().outputAudioMixerGroup = fireworksGroup;
		fireworksAudio.GetComponent<AudioSource> ().Play ();

		// Blends to the victory mix over two seconds while both clips play.
		victorySnapshot.TransitionTo(2f);

		foreach (Vector3 firework_loc in fireworkLocations) {
			// LookRotation(Vector3.up) points each firework's forward axis straight up.
			Instantiate (firework, firework_loc, Quaternion.LookRotation (Vector3.up));
		}
	}

	/// <summary>
	/// Editor-only markers showing where Win will spawn fireworks.
	/// </summary>
	void OnDrawGizmos() {
		foreach(Vector3 firework_loc in fireworkLocations) {
			Gizmos.color = Color.yellow;
			Gizmos.DrawCube(firework_loc, new Vector3(1, 1, 1));
		}
	}
}
