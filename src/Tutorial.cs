/*
 * Adjusts the tutorial breadboard: anything entering this object's trigger advances the tutorial,
 * and on entering states s4 and s6 it moves the pre-wired hole from the first pair to the second
 * by changing hole types and sprites, then reveals a spare wire item.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public Hole wireHoleOne;
    public Hole wireNeighbourHoleOne;
    public Hole wireHoleTwo;
    public Hole wireNeighbourHoleTwo;

    public Sprite leftWireHoleStyle;
    public Sprite rightWireHoleStyle;

    public Sprite leftEmptyHoleStyle;
    public Sprite rightEmptyHoleStyle;

    public GameObject triggerPoint;

    public Item newWire;
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Any 2D collider entering the trigger steps the animator Index forward by one, with no
        // check on what entered.
        TutorialManager.nextState();
    }

    private void Start()
    {
        TutorialManager.TutorialEvent.AddListener("s4", firstTry);
        TutorialManager.TutorialEvent.AddListener("s6", secondTry);
    }

    public void firstTry(StateChange arg0)
    {
        if (arg0 != StateChange.stateEnter)
            return;

        wireHoleOne.holeType = HoleType.Other;
        wireHoleOne.GetComponent<SpriteRenderer>().sprite = leftWireHoleStyle;
        wireNeighbourHoleOne.GetComponent<SpriteRenderer>().sprite = rightWireHoleStyle;
    }

    public void secondTry(StateChange arg0)
    {
        if (arg0 != StateChange.stateEnter)
            return;

        // Setting HoleType.None and the empty sprites undoes firstTry on the first pair before the
        // second pair is marked.
        wireHoleOne.holeType = HoleType.None;
        wireHoleOne.GetComponent<SpriteRenderer>().sprite = leftEmptyHoleStyle;
        wireNeighbourHoleOne.GetComponent<SpriteRenderer>().sprite = rightEmptyHoleStyle;

        wireHoleTwo.holeType = HoleType.Other;
        wireHoleTwo.GetComponent<SpriteRenderer>().sprite = leftWireHoleStyle;
        wireNeighbourHoleTwo.GetComponent<SpriteRenderer>().sprite = rightWireHoleStyle;

        newWire.gameObject.SetActive(true);
    }
}
