/*
 * Drives one local round with four players, where player 0 is the human and 1–3 are the others.
 * Start links each player's components to MatchController's players and sets their colors.
 * StartRound then plays the intro audio and enables movement, powerups and the music. Deaths
 * arrive through FullUpdate or QuickUpdate, which mark playerIsDead and queue announcer audio.
 * Once player 0 dies or all the others die, they choose the winner and report it to
 * MatchController. QueueAudio plays clips one after another through the shared queuedAudio array.
 */
using System.Collections;
using UnityEngine;

public class RoundController : MonoBehaviour {
	[HideInInspector]
	public bool[] playerIsDead;
   public static RoundController roundController;

   [SerializeField]
	private bool debugMode;
   [SerializeField]
	private Powerups powerups;
   [SerializeField]
   private GameObject hudCanvas;
	
	[Header("Audio")]
   [SerializeField]
	private float gridOnlineDelay = 1.0f;
   [SerializeField]
	private float gridMusicDelay = 0.30f;

   [SerializeField]
	private AudioSource gridOnline;
   [SerializeField]
	private AudioSource gridMusic;

	[Header("Scripts")]
   public PlayerColors[] playerColors;
   [SerializeField]
	private GridPlayerComponent[] movePlayers;
   [SerializeField]
	private GridPlayerComponent[] playerCollision;
   [SerializeField]
	private ActivateStars[] activateStars;
	
	[Header("Audio Clips")]
   [SerializeField]
	private float delayAnnihilatedAudio = 0.5f;
   [SerializeField]
	private float delayWinAudio = 0.5f;

   [SerializeField]
	private AudioSource[] annihilatedAudioClips;
   [SerializeField]
	private AudioSource[] winAudioClips;
	[HideInInspector]
   public AudioSource winAudio;
   /// <summary>
   /// Slot 0 holds the intro audio, and later slots fill in order as clips are queued; the array
   /// holds the player count plus 7 slots.
   /// </summary>
   private AudioSource[] queuedAudio;
   private float[] queuedAudioDelay;

	[HideInInspector]
   public bool isPaused;

   void Awake() {
      roundController = this;   
   }

   void Start() {
      // Requires MatchController.players to exist already, one flag per player.
      playerIsDead = new bool[MatchController.matchController.players.Length];

      queuedAudio = new AudioSource[playerIsDead.Length + 7];
      queuedAudioDelay = new float[queuedAudio.Length];

      for(int i = 0; i < playerIsDead.Length; i++) {
         playerColors[i].thisPlayer = MatchController.matchController.players[i];
         playerCollision[i].thisPlayer = MatchController.matchController.players[i];
         activateStars[i].thisPlayer = MatchController.matchController.players[i];

         playerColors[i].SetColors();

         movePlayers[i].enabled = false;

         // Player 0's stars are set only after the intro, in StartRound.
         if (i != 0)
            activateStars[i].SetStars();
      }

      StartCoroutine(StartRound());
   }

   //waits a frame to make sure all gameobjects are activated
   //then enables all movePlayer components
   private IEnumerator StartRound() {
		// Waits one frame before showing the HUD.
		yield return null;

      hudCanvas.SetActive(true);

		powerups.enabled = false;

      queuedAudio[0] = gridOnline;
      yield return new WaitForSeconds(gridOnlineDelay);
      gridOnline.Play();

      // In debug mode the round waits one frame instead of the full intro clip length.
      if (debugMode)
         yield return null;
      else
         yield return new WaitForSeconds(gridOnline.clip.length);

      // Deactivating the intro marks slot 0 as done, which lets the first queued clip start.
      queuedAudio[0].gameObject.SetActive(false);

      for (int i = 0; i < movePlayers.Length; i++) {
         movePlayers[i].enabled = true;
      }

      hudCanvas.SetActive(false);
		powerups.enabled = true;
      activateStars[0].SetStars();

      gridMusic.PlayDelayed(gridMusicDelay);
   }

   //Waits until the previously queued audio has finished playing, then plays
   //the next audioclip and deactivates it once it is done
   private IEnumerator QueueAudio(AudioSource nextAudio, float delay) {
      int index = 0;
      // A clip already in the queue is not added again, so it plays at most once per round.
      // Otherwise the clip takes the first empty slot.
      for (int i = 0; i < queuedAudio.Length; i++) {
         if (nextAudio == queuedAudio[i])
            yield break;

         if (queuedAudio[i] == null) {
            index = i;
            queuedAudio[index] = nextAudio;
            queuedAudioDelay[index] = delay;

            break;
         }
      }

      // Waits until the previous slot's object is inactive; that chain keeps the clips in queue
      // order.
      while (queuedAudio[index - 1].gameObject.activeInHierarchy == true)
         yield return null;

      queuedAudio[index].PlayDelayed(queuedAudioDelay[index]);

      yield return new WaitForSeconds(queuedAudio[index].clip.length + queuedAudioDelay[index]);
      // Deactivating marks this slot as finished for the next clip. For the win audio, it also
      // releases MatchController.RestartRound.
      queuedAudio[index].gameObject.SetActive(false);
   }

   //Player Death Updates
   public void FullUpdate (int playerIndex) {
      //Don't update if the player is already dead
      if (playerIsDead[0] == false && winAudio == null) { 
         // After player 0 dies or a win audio is set, further deaths are ignored, so the round
         // result is decided only once.
         QuickUpdate(playerIndex);

         // When player 0 has died, PickWinner chooses among the surviving players, and 4 means a
         // draw. For example, player 1 alive with players 2 and 3 dead gives 1.
         if (playerIsDead[0] == true) {
            int winnerIndex = PickWinner();

            winAudio = winAudioClips[winnerIndex];
            StartCoroutine(QueueAudio(winAudio, delayWinAudio));

            MatchController.matchController.UpdateRoundWins(winnerIndex);
         }
         //all robots are dead (player won)
         else if (playerIsDead[1] && playerIsDead[2] && playerIsDead[3]) {
            // All three other players dead while player 0 is alive means player 0 wins.
            winAudio = winAudioClips[0];
            StartCoroutine(QueueAudio(winAudio, delayWinAudio));

            MatchController.matchController.UpdateRoundWins(0);
         }
      }
   }

   //Set the player to dead and queue audio if no win conditions are met
   public void QuickUpdate(int playerIndex) {
      // Deaths are recorded only until player 0 dies. The announcer clip is queued only while no
      // win audio has been chosen.
      if (playerIsDead[0] == false) {
         playerIsDead[playerIndex] = true;

         if (winAudio == null) 
            StartCoroutine(QueueAudio(annihilatedAudioClips[playerIndex], delayAnnihilatedAudio));
      }
   }

	//returns the winner index | 4: no winner
	private int PickWinner() {
		// One random value is shared by all branches: two survivors split at 0.5, and three split
		// at 0.33 and 0.66.
		float pickWinner = Random.value;
		
		//no win conditions met
		if (playerIsDead[1] && playerIsDead[2] && playerIsDead[3]) 
			return 4;
		//1 win condition met
		else if (!playerIsDead[1] && playerIsDead[2] && playerIsDead[3]) 
			return 1;
		else if (playerIsDead[1] && !playerIsDead[2] && playerIsDead[3]) 
			return 2; 
		else if (playerIsDead[1] && playerIsDead[2] && !playerIsDead[3]) 
			return 3; 
		//2 win conditions met
		else if (!playerIsDead[1] && !playerIsDead[2] && playerIsDead[3]) {
			if (pickWinner < 0.5f) return 1;
			else return 2;
		}
		else if (playerIsDead[1] && !playerIsDead[2] && !playerIsDead[3]) {
			if (pickWinner < 0.5f) return 2;
			else return 3;
		}
		else if (!playerIsDead[1] && playerIsDead[2] && !playerIsDead[3]) {
			if (pickWinner < 0.5f) return 1;
			else return 3;
		}
		//3 win conditions met
		else if (!playerIsDead[1] && !playerIsDead[2] && !playerIsDead[3]) {
			if (pickWinner < 0.33f) return 1;
			else if (pickWinner < 0.66f) return 2;
			else return 3;
		}

      return 4;
	}
}
