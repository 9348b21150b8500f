/*
 * Drag-and-drop behaviour for a part that can be placed on breadboard holes. Two child Pin
 * triggers report which Hole each pin overlaps. On mouse down and mouse up those holes are handed
 * to DragStartedCallback and DragEndedCallback, and the boolean result of the latter decides
 * isPlaced. GetDamage wears the part down: it swaps to the damaged sprite and, once resistance is
 * used up, reports through ItemDestroyedCallback and destroys the object. Manager assigns the
 * three callbacks for each item in its draggables list.
 */
using System;
using UnityEngine;

public class Item : MonoBehaviour
{
    public float resistance = 10f;
    public float resistanceDamaged = 5f;
    
    [Header("Item Specifics")]
    public Sprite intactSprite = null;
    public Sprite damagedSprite = null;
    public bool resistor;
    public ItemType itemType;
    public int itemLength; // number of holes equivalent to 2cm
    public Pin pinLeft;
    public Pin pinRight;
    public GameObject pivot;
    [NonSerialized]
    private bool isDragged = false;
    public bool isPlaced;
    public Vector3 itemInventoryPosition;
    private Vector3 mouseDragStartPosition; // x cm to the right, x cm to the bottom …
    public Vector3 spriteDragStartPosition; // x cm to the right, x cm to the bottom …
    public Connection ownConnection;

    public delegate bool DragEndedDelegate(Item draggable, Hole left, Hole right);
    public DragEndedDelegate DragEndedCallback;
    public delegate void DragStartedDelegate(Item draggable, Hole left, Hole right);
    public DragStartedDelegate DragStartedCallback;
    public delegate void ItemDestroyedDelegate(Item draggable, Hole left, Hole right);
    public ItemDestroyedDelegate ItemDestroyedCallback;
    
    protected Hole collisionLeft;
    protected Hole collisionRight;
    
    protected SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    public virtual void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        // collision delegation
        itemInventoryPosition = transform.localPosition;
        
        pinLeft.CollisionEnter += CollisionEnter;
        pinLeft.CollisionExit += CollisionExit;
        pinRight.CollisionEnter += CollisionEnter;
        pinRight.CollisionExit += CollisionExit;
    }

    private void OnMouseDown()
    {
        isDragged = true;
        // The offset between mouse and sprite at grab time is kept, so the part does not jump to
        // centre on the cursor.
        mouseDragStartPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        spriteDragStartPosition = transform.localPosition;
        DragStartedCallback(this, collisionLeft, collisionRight);
        // The part counts as unplaced while held, which also makes it a candidate for Manager's
        // StealItem.
        isPlaced = false;
    }

    private void OnMouseDrag()
    {
        if (isDragged)
        {
            // The position is rebuilt from the start values each frame rather than added up, so no
            // drift builds up.
            transform.localPosition = spriteDragStartPosition + (Camera.main.ScreenToWorldPoint(Input.mousePosition) - mouseDragStartPosition);
        }
    }

    private void OnMouseUp()
    {
        isDragged = false;
        // The callback's result becomes isPlaced; a false result leaves the part off the board.
        isPlaced = DragEndedCallback(this, collisionLeft, collisionRight);
    }

    private void CollisionEnter(Pin collidable, Collider2D collision)
    {
        switch (collidable.position)
        {
            case PinPosition.Left:
                // GetComponent yields null when the touched collider has no Hole, and OnDragEnded
                // treats that like no hole at all.
                collisionLeft = collision.gameObject.GetComponent<Hole>();
                break;
            case PinPosition.Right:
                collisionRight = collision.gameObject.GetComponent<Hole>();
                break;
        }
    }

    private void CollisionExit(Pin collidable, Collider2D collision)
    {
        switch (collidable.position)
        {
            case PinPosition.Left:
                // The pin's hole is cleared on any exit, whichever collider left.
                collisionLeft = null;
                break;
            case PinPosition.Right:
                collisionRight = null;
                break;
        }
    }

    /// <summary>
    /// The checks use the value before this hit is subtracted. Example with resistance 10,
    /// resistanceDamaged 5 and damage 2: hits one to three leave 8, 6 and 4. The fourth hit sees 4
    /// and shows the damaged sprite. The sixth hit sees 0 and destroys the part.
    /// </summary>
    public void GetDamage(float damage)
    {
        if (resistance <= 0)
        {
            ItemDestroyedCallback(this, collisionLeft, collisionRight);
            Destroy(gameObject);
        }
        else if (resistance <= resistanceDamaged)
        {
            spriteRenderer.sprite = damagedSprite;            
        }

        resistance -= damage;
    }
}
