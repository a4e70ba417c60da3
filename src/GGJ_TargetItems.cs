/*
 * Picks each player's list of target collectables at scene start and shows them on that player's
 * HUD. Player 1 draws first, then player 2 draws from what remains, and GGJ_RitualTable later
 * removes delivered items from these same lists. With no collectables in the scene, the lists stay
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GGJ_TargetItems : MonoBehaviour {
    List<RC_Collectable2D> allCollectables = new List<RC_Collectable2D>();

    [HideInInspector]
    public List<RC_Collectable2D> p1Targets = new List<RC_Collectable2D>();
    [HideInInspector]
    public List<RC_Collectable2D> p2Targets = new List<RC_Collectable2D>();

    public GGJ_Hud hud1;
    public GGJ_Hud hud2;

    public int targetCount = 3;

    // Use this for initialization
    void Start() {
        //find all collectables
        allCollectables = Object.FindObjectsOfType<RC_Collectable2D>().ToList();
        if (allCollectables.Count > 0) {
            //make the player1 target list
            for (int i = 0; i < targetCount; i++) {
                int rand = Random.Range(0, allCollectables.Count);
                p1Targets.Add(allCollectables[rand]);
                // Removing each pick from the pool means no collectable is chosen twice; with 10
                // collectables and targetCount 3, player 1 draws from 10, 9, 8 and player 2 from
                // 7, 6, 5.
                allCollectables.RemoveAt(rand);
                print("P1: " + p1Targets[i].id);
            }
            //player 1 item hud
            hud1.image1.sprite = p1Targets[0].GetImage();
            hud1.image2.sprite = p1Targets[1].GetImage();
            hud1.image3.sprite = p1Targets[2].GetImage();

            //make the player2 target list
            for (int i = 0; i < targetCount; i++) {
                int rand = Random.Range(0, allCollectables.Count);
                p2Targets.Add(allCollectables[rand]);
                allCollectables.RemoveAt(rand);
                print("P2: " + p2Targets[i].id);

            }
            //player 2 item hud
            hud2.image1.sprite = p2Targets[0].GetImage();
            hud2.image2.sprite = p2Targets[1].GetImage();
            hud2.image3.sprite = p2Targets[2].GetImage();
        }
    }

}
