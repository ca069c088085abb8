/*
 * Keeps match-level state for a four-player local match across scene loads: the players and their
 * colors, round wins per player, the match winner, powerup use counts and kill counters. Only the
 * first instance is kept; any later copy destroys its own GameObject. Start builds the players.
 * Index 0 gets the human player's colors from GameManager, and the other three get the opposite
 * body color and distinct emission colors. RoundController reports each round result through
 * UpdateRoundWins. That method updates the stats and, once the win audio has finished, loads
 * either the next grid round or the win scene.
 */
using System.Collections;
using UnityEngine;

public class MatchController : MonoBehaviour {
   /// <summary>
   /// A GameManager.Player that also records its own slot in players.
   /// </summary>
   public class GridPlayer : GameManager.Player {
      public int index;	
   }

   public static MatchController  matchController;


	[HideInInspector]
	public GridPlayer[] players;
	[HideInInspector]
	public int[] roundWins;
	[HideInInspector]
	public int  matchWinner;
	[HideInInspector]
	public int[] powerupsUsed;
	[HideInInspector]
	public int cutoffKills;
	[HideInInspector]
	public int shieldKills;
	[HideInInspector]
	public int discKills;
	[HideInInspector]
	public int trailKills;
	[HideInInspector]
	public int bombKills;
	
	void Awake() {
		if (matchController == null) {
	        matchController = this;
		    // Keeps the object, and with it the round tallies, across scene loads.
		    DontDestroyOnLoad(matchController);
		}
		else if (this != matchController) {
			Destroy(gameObject);
		}
	}

	void Start() {
		players = new GridPlayer[4];
		roundWins = new int[4]; 
		// One counter for each powerup defined in GameManager.
		powerupsUsed = new int[GameManager.gameManager.powerups.Length];

		for (int i = 0; i < players.Length; i++) {
			players[i] = new GridPlayer();

			players[i].index = i;
			roundWins[i] = 0;
		}

		AssignPlayerColors();
	}

	//assign player body and trail colors
	private void AssignPlayerColors() {
		players[0].bodyColor = GameManager.gameManager.player1.bodyColor;
		players[0].emissionColor = GameManager.gameManager.player1.emissionColor;

		//Create color pool by randomizing the remaining colors
			int[] colorPool = {0, 1, 2, 3, 4, 5};
			// Puts the six emission color values in random order.
			Shuffle(colorPool);

		//assign body colors (the other body color than the player's)
		for (int i = 1; i < players.Length; i++) {
			// Each of players 1–3 gets Black when player 0 is White, and White otherwise.
			if (players[0].bodyColor == GameColors.BodyColor.White)
				players[i].bodyColor = GameColors.BodyColor.Black;
			 else 
				players[i].bodyColor = GameColors.BodyColor.White;
		}

		//assign emission colors from the randomized pool
		for (int i = 1, j = 0; i < players.Length; i++, j++) {
			//One of the colors in the Pool has already been used
			if (colorPool[j] == (int)players[0].emissionColor) 
				j++;
			
			// Walks the shuffled pool and skips player 0's emission color, so players 1–3 get
			// three distinct colors that differ from player 0's. For example, with pool {3, 1, 4,
			// 0, …} and player 0 on 1, players 1–3 get 3, 4 and 0.
			players[i].emissionColor = (GameColors.EmissionColor)colorPool[j];
		}
	}

   /// <summary>
   /// Swaps each position with a random position anywhere in the array. The integer Random.Range
   /// excludes its upper bound, so k stays within 0..Length-1.
   /// </summary>
   private void Shuffle(int[] deck) {
      for (int n = 0; n < deck.Length; n++) {
         // Swap the two numbers.
         int tmp = deck[n];
         int k = Random.Range(0,deck.Length);
         deck[n] = deck[k];
         deck[k] = tmp;
      }
   }	

   /// <summary>
   /// playerIndex 4 means a draw, 0 is the human player, and 1–3 are the other players.
   /// </summary>
   public void UpdateRoundWins(int playerIndex) {
      //a draw occured
      if (playerIndex == 4) {
         GameManager.gameManager.playerStats.roundDraws++;

         StartCoroutine(RestartRound(MySceneManager.Scenes.Grid));
      }
      else {
         roundWins[playerIndex]++;
         
         //update playerStats
         if (playerIndex == 0) 
            GameManager.gameManager.playerStats.roundWins++;
         else 
            GameManager.gameManager.playerStats.roundLosses++;         
         
         //3 round wins win the match
         if (roundWins[playerIndex] == 3) {
            // The third round win ends the match, and GridWin is loaded instead of Grid.
            matchWinner = playerIndex;

            //update playerStats
            if (playerIndex == 0) 
               GameManager.gameManager.playerStats.matchWins++;
            else 
               GameManager.gameManager.playerStats.matchLosses++;  

            StartCoroutine(RestartRound(MySceneManager.Scenes.GridWin));
         }
         else {
            StartCoroutine(RestartRound(MySceneManager.Scenes.Grid));
         }
      }      
   }

   /// <summary>
   /// Waits while RoundController's win audio object is still active; QueueAudio deactivates it
   /// once the clip ends. Only then does it add the level time and change scene.
   /// </summary>
   public IEnumerator RestartRound (MySceneManager.Scenes sceneName) {
      while (RoundController.roundController.winAudio.gameObject.activeInHierarchy)
         yield return null;

      //add this round's playtime in minutes
      GameManager.gameManager.playerStats.playTime += Time.timeSinceLevelLoad / 60.0f;

	   MySceneManager.mySceneManager.ToScene(sceneName, true);
   }
}
