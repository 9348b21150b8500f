/*
 * Records one placed part as a link from an origin hole to a goal hole, with a powered flag.
 * Setting powered to a different value logs the change and invokes PowerStateChangedCallback;
 * setting the same value does nothing.
 */
using UnityEngine;
using JetBrains.Annotations;

public class Connection
{
    public delegate void PowerStateChanged(Connection connection, Item item, bool power);
    public PowerStateChanged PowerStateChangedCallback;
    
    public Hole holeOrig;
    public Hole holeGoal;
    public Item item;

    private bool _powered;

    public bool powered
    {
        get => _powered;
        set
        {
            if (value != _powered)
            {
                _powered = value;
                OnPowerChange();
            }
        }
    }

    public Connection(Item item, Hole holeOrig, Hole holeGoal, bool powered)
    {
        this.holeOrig = holeOrig;
        this.holeGoal = holeGoal;
        // _powered starts false, so passing false raises no change and no callback.
        this.powered = powered;
        this.item = item;
    }

    private void OnPowerChange()
    {
        Debug.Log("connection " + holeOrig + " to " + holeGoal + " now " + _powered);
        PowerStateChangedCallback(this, item, _powered);
    }
}
