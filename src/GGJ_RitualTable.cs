/*
 * Runs the ritual table, where players deliver their target items, and plays out the end of a
 * match. A player who touches the trigger holding one of their own targets loses that item, the
 * target leaves their list in GGJ_TargetItems, and their slider goes up. Reaching targetCount
 * starts the win sequence, chained by timed Invoke calls that share the winning camera and the
 * losing player through two fields. The game manager's end-of-game event instead runs TimesUp,
 * which blows up both players.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;
public class GGJ_RitualTable : MonoBehaviour {
    public GGJ_TargetItems targetFinder;
    public Camera player1Camera;
    public Camera player2Camera;
    public Slider player1ProgressBar;
    public Slider player2ProgressBar;

    public GameObject allUI;
    public GameObject explosionForce;
    GameObject playerToKill;
    Camera cameraWithFocus;
	// Use this for initialization
	void Start () {
        player1ProgressBar.value = 0;
        player2ProgressBar.value = 0;
	}

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed table from
    /// receiving the end-of-game event.
    /// </summary>
    void OnEnable() {
        RC_GameManager.OnEndGame += TimesUp;
    }

    void OnDisable() {
        RC_GameManager.OnEndGame -= TimesUp;
    }

    void OnTriggerEnter2D(Collider2D coll) {
        if (coll.tag == "Player") {
            GameObject player = coll.gameObject;
            RC_Inventory playerInventory = player.GetComponent<RC_Inventory>();
            bool foundTarget = false;
            if (playerInventory.IsHoldingItem()) {
                bool player1 = player.GetComponent<GGJ_CharacterController>().isPlayer1;
                // This is the shared list from GGJ_TargetItems, so removing from it below means
                // each target can be delivered only once.
                List<RC_Collectable2D> targetList = player1 ? targetFinder.p1Targets : targetFinder.p2Targets;

                print("PLayer is here with " + playerInventory.GetHeldItemName());
                //loop over target list
                foreach (RC_Collectable2D target in targetList) {
                    print("Checking " + target.id);
                    //if player has a required item
                    if (playerInventory.HasHeldItem(target.id)) {
                        print("PLayer has needed item");

                        //remove item from player's inventory
                        playerInventory.RemoveHeldItem();

                        //remove item from bonus item list
                        targetList.Remove(target);

                        if (player1) {
                            player1ProgressBar.value++;
                            // With targetCount 3, the third delivery lifts the value from 2 to 3
                            // and starts the win.
                            if (player1ProgressBar.value >= targetFinder.targetCount) {
                                //player 1 wins!
                                cameraWithFocus = player1Camera;
                                playerToKill = player2Camera.GetComponent<FollowTarget>().target.gameObject;
                                GameOver(UpdateCamera1);

                            }
                        } else {
                            player2ProgressBar.value++;
                            if (player2ProgressBar.value >= targetFinder.targetCount) {
                                //player 2 win!
                                cameraWithFocus = player2Camera;
                                playerToKill = player1Camera.GetComponent<FollowTarget>().target.gameObject;
                                GameOver(UpdateCamera2);
                            }
                        }

                        foundTarget = true;
                        break;
                    }
                }
                // A sound plays only when the player held an item; touching the table empty-handed
                // is silent.
                if (!foundTarget) {
                    Phony.Instance.PlaySound("Error");
                }
                else {
                    Phony.Instance.PlaySound("Collect");
                }
            }
        }
    }

    void GameOver(System.Action<float> updateCall) {
        RC_GameManager.instance.CurrentGameState =  RC_GameManager.GameState.PlayingEnd;
        allUI.SetActive(false);
        // The winner's camera turns onto the table and gets depth 1, so it draws over the other
        // camera while the tween grows its viewport from 0.5 to 1 over 2 seconds.
        cameraWithFocus.GetComponent<FollowTarget>().target = this.transform;
        cameraWithFocus.depth = 1.0f;
        LeanTween.value(cameraWithFocus.gameObject, 0.5f, 1.0f, 2.0f).setOnUpdate(updateCall);

        // 2.5 seconds lets the 2-second tween finish before the shake.
        Invoke("ShakeCamera", 2.5f);
    }

    void UpdateCamera1(float value) {
        Rect rect = player1Camera.rect;
        // Only the height changes, so the viewport keeps its y and grows upward.
        rect.height = value;
        player1Camera.rect = rect;
    }

    void UpdateCamera2(float value) {
        Rect rect = player2Camera.rect;
        // The top edge stays at 1 while the view grows downward: at 0.5, y is 0.5; at 1, y is 0
        // and the view fills the screen.
        rect.y = (1.0f - value);
        rect.height = value;

        player2Camera.rect = rect;
    }

    void ShakeCamera() {
        // Only the loser and its direct children move to the Default layer; deeper descendants
        // keep their layers.
        playerToKill.layer = LayerMask.NameToLayer("Default");
        for (int i = 0; i < playerToKill.transform.childCount; i++) {
            playerToKill.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Default");
        }
        cameraWithFocus.GetComponent<FollowTarget>().target = playerToKill.transform;
        RC_GameManager.ShakeCamera(player2Camera, 10, 2, Vector3.up);
        RC_GameManager.ShakeCamera(player1Camera, 10, 2, Vector3.up);

        Invoke("DestroyPlayer", 3);

    }

    void DestroyPlayer() {
        playerToKill.GetComponent<Animator>().enabled = false;
        // Counts down because setting parent to null removes the child from this transform and
        // shifts later indices; counting up would skip every other child.
        for(int i = playerToKill.transform.childCount - 1; i >= 0; i--) {
            GameObject child = playerToKill.transform.GetChild(i).gameObject;
            child.AddComponent<BoxCollider2D>();
            // Each part gets its own collider and a gravity-free body, so it moves as a loose
            // piece.
            child.AddComponent<Rigidbody2D>().gravityScale = 0;
            child.transform.parent = null;
        }

        Instantiate(explosionForce, playerToKill.transform.position, Quaternion.identity);
        Phony.Instance.PlaySound("Explode");
        Invoke("LoadMainMenu", 2.0f);

    }
    /// <summary>
    /// Handles RC_GameManager.OnEndGame and does not check the game state, so it runs whenever the
    /// event fires.
    /// </summary>
    void TimesUp() {
        RC_GameManager.ShakeCamera(player2Camera, 10, 2, Vector3.up);
        RC_GameManager.ShakeCamera(player1Camera, 10, 2, Vector3.up);

        Invoke("DestroyBothPlayers", 2);
    }

    void DestroyBothPlayers() {
        //Blow both players up!
        GameObject player1 = (player1Camera.GetComponent<FollowTarget>().target).gameObject;
        GameObject player2 = (player2Camera.GetComponent<FollowTarget>().target).gameObject;

        Phony.Instance.PlaySound("Explode");
        player1.GetComponent<Animator>().enabled = false;
        for (int i = player1.transform.childCount - 1; i >= 0; i--) {
            GameObject child = player1.transform.GetChild(i).gameObject;
            child.AddComponent<BoxCollider2D>();
            child.AddComponent<Rigidbody2D>().gravityScale = 0;
            child.transform.parent = null;

           
        }

        Instantiate(explosionForce, player1.transform.position, Quaternion.identity);

        player2.GetComponent<Animator>().enabled = false;
        for (int i = player2.transform.childCount - 1; i >= 0; i--) {
            GameObject child = player2.transform.GetChild(i).gameObject;
            child.AddComponent<BoxCollider2D>();
            child.AddComponent<Rigidbody2D>().gravityScale = 0;
            child.transform.parent = null;
        }

        Instantiate(explosionForce, player2.transform.position, Quaternion.identity);

        Invoke("LoadMainMenu", 2.0f);
    }



    void LoadMainMenu() {
        RC_GameManager.instance.CurrentGameState = RC_GameManager.GameState.MainMenu;
        RC_GameManager.instance.LoadScene("MainMenu");
    }
}
