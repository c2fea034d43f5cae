/*
 * Shows the tools from Tools.GetAllAlive in a tray of seven visible slots that slides open when
 * the cursor reaches a strip along the screen edge, and lets the player pick up a tool and carry
 * it with the cursor. Load fills the visible slots, Clear empties them and resets scrolling, and
 * Reload runs both. Scrolling moves the slot objects themselves: an eighth, spare slot slides in,
 * and the slot leaving the row becomes the new spare. A carried icon is unparented to follow the
 * mouse and, when dropped, either slides back or is rebuilt by Reload.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryPanel : GenericPanel<InventoryPanel> {
    private const int c_capacity = 7;

    private GameObject m_inventoryActive;
    private GameObject m_inventoryDown;
    /// <summary>
    /// Spare slot kept out of the row; each scroll swaps it with the slot that leaves, so
    /// afterwards it refers to a different object.
    /// </summary>
    public InventorySlot m_extraSlot;

    [SerializeField]
    private Button m_buttonScrollLeft;
    [SerializeField]
    private Button m_buttonScrollRight;
    [SerializeField]
    private Sprite m_wheelLeftBig;
    [SerializeField]
    private Sprite m_wheelLeftSmall;
    [SerializeField]
    private Sprite m_wheelRightBig;
    [SerializeField]
    private Sprite m_wheelRightSmall;

    [SerializeField]
    private Button m_btnInventoryLocked;
    [SerializeField]
    private Button m_btnInventoryUnlocked;

    private bool m_scrollingInProgress;
    /// <summary>
    /// Index in m_currentTools of the tool in the leftmost visible slot; reset to 0 by every Clear.
    /// </summary>
    private int m_scrollOffset;

    private bool m_mouseInsideInventory;
    /// <summary>
    /// Paired with m_mouseInsideInventory to detect the frame the cursor leaves, so DoClose runs
    /// only once per exit.
    /// </summary>
    private bool m_mouseWasInsideInventory;

    private bool m_invLocked;

    private int m_toolsCount;

    private List<InventorySlot> m_slots;

    private Tool m_activeTool;
    private Sprite m_activeToolIcon;
    private InventorySlot m_activeToolSlot;

    private List<Tool> m_currentTools;
    private bool m_open = false;

    public static InventoryPanel instance {
        get {
            return s_instance;
        }
    }

    public Tool activeTool {
        get {
            return m_activeTool;
        }
    }

    public List<InventorySlot> slots {
        get {
            return m_slots;
        }
    }

    public bool open {
        get {
            return m_open;
        }
    }

    /// <summary>
    /// OnAwake must fill m_slots before this loop; the spare gets the same handlers there, so all
    /// eight slot objects behave alike as they rotate.
    /// </summary>
    void Awake() {
        s_instance = this;
        m_slots = new List<InventorySlot>();
        manualUpdate = true;
        OnAwake();

        foreach(var slot in m_slots) {
            slot.onMouseClick += OnSlotClick;
            slot.onRightMouseDown += OnSlotRightDown;
        }
    }

    void Start() {
        Reload();
        OnStart();
    }

    public override void DoUpdate (float timeDelta) {
        OnUpdate(timeDelta);
    }

    private void OnSlotRightDown(MouseResponder slot) {
        DropActiveTool();
    }

    private void OnSlotClick(MouseResponder slotObject) {
        // A click while carrying a tool only returns it to the slot it came from; that click picks
        // up nothing new.
        if (DropActiveTool()) {
            return;
        }

        var slot = (InventorySlot)slotObject;
        m_activeTool = slot.tool;
        if (m_activeTool == null) {
            return;
        }

        // Multi-piece tools can't be taken until every piece is found; e.g. pieces 3 with
        // piecesFound 2 shows the incomplete-tool tip instead.
        if (m_activeTool.pieces > 1 && m_activeTool.piecesFound < m_activeTool.pieces) {
            m_activeTool = null;
            OnIncompleteToolClick();
            return;
        }

        OnActiveToolClick();

        m_activeToolSlot = slot;
        m_activeToolIcon = slot.toolIcon;
        // Unparenting the icon lets OnUpdate move it in world space to follow the cursor while the
        // slot stays put.
        m_activeToolIcon.transform.parent = null;
        App.OverrideCursor(Cursor.Type.Hand);
        Scene.m_dontDropTool = true;
    }

    /// <summary>
    /// Returns true only if a tool was carried. With goBack the icon is reparented and slides back
    /// to (0, 0, -25) over 0.25 s; otherwise Reload rebuilds all slots, which also destroys the
    /// detached icon.
    /// </summary>
    public bool DropActiveTool(bool goBack = true) {
        if(m_activeTool != null) {
            // Cleared first so the Clear inside Reload calls back into this method and gets false
            // instead of looping.
            m_activeTool = null;
            if (goBack && m_activeToolIcon != null) {
                m_activeToolIcon.transform.parent = m_activeToolSlot.transform;
                m_activeToolIcon.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(0f, 0f, -25f), 0f, 0.25f, ChangeType.StartToEnd);
            } else {
                Reload();
            }
            m_activeToolIcon = null;
            m_activeToolSlot = null;
            App.OverrideCursor(null);
            return true;
        }
        return false;
    }

    public void Clear() {
        DropActiveTool();

        foreach(var slot in m_slots) {
            slot.tool = null;
        }
        OnClear();
    }


    public void Load() {
        if (m_slots.Count == 0) {
            Debug.Log("slots not ready");
            return;
        }
        m_currentTools = Tools.GetAllAlive();

        int i = 0;
        // Only the first seven tools are placed; the rest are reached by scrolling, which reads
        // them from m_currentTools.
        foreach(var tool in m_currentTools) {
            if (i == m_slots.Count) {
                break;
            }
            m_slots[i].tool = tool;
            ++i;
        }
        OnLoad();
    }

    public static void Reload() {
        if (s_instance != null) {
            s_instance.Clear();
            s_instance.Load();
        }
    }



    private void OnAwake() {
        transform.parent = IngamePanel.instance.transform;
        transform.localPosition = new Vector3(0f, 0f, -500);

        m_inventoryDown = this.GetChild("inventory_down");
        m_inventoryActive = this.GetChild("inventory_active");

        m_inventoryActive.transform.localPosition = new Vector3(512f, -50f, 0f);

        m_slots.Add(this.GetObject<InventorySlot>("item_slot1"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot2"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot3"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot4"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot5"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot6"));
        m_slots.Add(this.GetObject<InventorySlot>("item_slot7"));
        m_extraSlot = this.GetObject<InventorySlot>("item_slot_ex");

        m_extraSlot.onMouseClick += OnSlotClick;
        m_extraSlot.onRightMouseDown += OnSlotRightDown;

        // The left button runs ScrollRight, which lowers the offset and shows earlier tools; the
        // right button runs ScrollLeft, which raises it.
        m_buttonScrollLeft.onMouseClick += ScrollRight;
        m_buttonScrollRight.onMouseClick += ScrollLeft;

        m_invLocked = (bool)GameState.Get("inventory_locked", false);
        m_btnInventoryLocked.visible = m_invLocked;
        m_btnInventoryUnlocked.visible = !m_invLocked;

        m_btnInventoryLocked.onMouseClick = UnlockInventory;
        m_btnInventoryUnlocked.onMouseClick = LockInventory;
    }

    void OnStart() {
        // A locked tray starts open, and DoClose refuses to close it while locked.
        if (m_invLocked) {
            DoOpen();
        }
    }

    void OnUpdate(float timeDelta) {
        if (!visible) {
            return;
        }

        float centerX = App.ScreenWidth / 2f;
        Vector3 mp = App.mousePosition;
        // Hover needs x within 385 px of the screen centre (width 1024 gives 127 to 897) and y
        // below 45, or below 95 once open, so a wider strip keeps the tray open than opens it.
        // Outside that x band the previous hover state is kept.
        bool cursorOverInv = mp.x > centerX - 385 && mp.x < centerX + 385;
        bool cursorOnEdgeLocked = mp.y < 45;
        bool cursorOnEdgeUnlocked = mp.y < 95;
        if (cursorOverInv) {
            m_mouseInsideInventory = cursorOnEdgeLocked || (cursorOnEdgeUnlocked && m_open == true);
        }

        if (m_mouseInsideInventory) {
            DoOpen();
        } else if (m_mouseWasInsideInventory) {
            DoClose();
        }

        m_mouseWasInsideInventory = m_mouseInsideInventory;

        if (m_activeToolIcon != null) {
            m_activeToolIcon.transform.position = new Vector3(mp.x, mp.y, -9990f);
        }
    }

    public static void DoOpen() {
        if (s_instance != null && s_instance.m_open == false) {
            s_instance.m_open = true;
            s_instance.m_inventoryActive.AddComponent<LocalPositionChanger>().Change(new Vector3(512f,  50f, 0f), 0f, 0.25f, ChangeType.StartToEnd);
            s_instance.m_inventoryDown.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, -50f, 0f), 0f, 0.25f, ChangeType.StartToEnd);
            AudioSystem.PlaySound("common/inventory_move_up", false);
        }
    }

    public static void DoClose() {
        if (s_instance != null && s_instance.m_open == true && s_instance.m_invLocked == false) {
            s_instance.m_open = false;
            s_instance.m_inventoryActive.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, -50f, 0f), 0f, 0.25f, ChangeType.StartToEnd);
            s_instance.m_inventoryDown.AddComponent<LocalPositionChanger>().Change(new Vector3(512f,  19f, 0f), 0f, 0.25f, ChangeType.StartToEnd);
        }
    }

    /// <summary>
    /// Locking only blocks later DoClose calls; unlocking leaves an open tray open until the cursor
    /// next leaves it.
    /// </summary>
    private void LockInventory(MouseResponder responder) {
        GameState.Set("inventory_locked", true);

        m_invLocked = true;
        m_btnInventoryUnlocked.Hide();
        m_btnInventoryLocked.Show();
    }

    private void UnlockInventory(MouseResponder responder) {
        GameState.Set("inventory_locked", false);

        m_invLocked = false;
        m_btnInventoryUnlocked.Show();
        m_btnInventoryLocked.Hide();
    }

    private void ScrollLeft(MouseResponder button = null) {
        // Allowed only while more tools lie past the visible row; e.g. with 9 tools the offset
        // goes 0→1→2 and stops once 9 - 2 = 7.
        if (m_scrollingInProgress || m_toolsCount - m_scrollOffset <= c_capacity) {
            return;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollingInProgress = true;
        m_scrollOffset++;

        foreach(var slot in m_slots) {
            slot.PlayAnimation(ChangeType.EndToStartCycled);
        }

        // The leftmost slot slides out to x -340 while the other six move one 87.5 step left.
        m_slots[0].gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3(-340f, -100f, m_slots[0].transform.localPosition.z),
            0f,
            0.5f,
            ChangeType.StartToEnd);

        for (int i = 1; i < c_capacity; ++i) {
            Vector3 slotPos = m_slots[i].transform.localPosition;
            slotPos.x -= 87.5f;
            m_slots[i].gameObject.AddComponent<LocalPositionChanger>().Change(
                slotPos,
                0f,
                0.5f,
                ChangeType.StartToEnd);
        }

        // The spare enters from the right and takes the tool just past the old row: once the
        // offset is 1, index 7 + 1 - 1 = 7, the eighth tool.
        m_extraSlot.gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3( 340f, -100f, -57f),
            new Vector3( 262.5f, -2f, -57f),
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_extraSlot.tool = m_currentTools[c_capacity + m_scrollOffset - 1];

        // The list is rotated to match the new layout: the departing slot becomes the spare and
        // keeps its old tool until the next scroll overwrites it.
        InventorySlot temp = m_slots[0];
        m_slots = new List<InventorySlot>(m_slots.GetRange(1, c_capacity - 1));
        m_slots.Add(m_extraSlot);
        m_extraSlot = temp;

        m_wheelLeftBig.gameObject.AddComponent<LocalRotationChanger>().Change(
            m_wheelLeftBig.angle + 360f,
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_wheelRightBig.gameObject.AddComponent<LocalRotationChanger>().Change(
            m_wheelRightBig.angle + 360f,
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_wheelLeftSmall.gameObject.AddComponent<LocalRotationChanger>().Change(
            -m_wheelLeftSmall.angle + 45f,
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_wheelRightSmall.gameObject.AddComponent<LocalRotationChanger>().Change(
            -m_wheelRightSmall.angle + 45f,
            0f,
            0.5f,
            ChangeType.StartToEnd);

        // Invoked by name, so renaming StopScrolling means updating this string; the 0.5 s delay
        // matches the slide.
        Invoke("StopScrolling", 0.5f);
    }

    private void ScrollRight(MouseResponder button = null) {
        if (m_scrollingInProgress || m_scrollOffset < 1) {
            return;
        }

        m_buttonScrollLeft.Disable();
        m_buttonScrollRight.Disable();
        m_scrollingInProgress = true;
        m_scrollOffset--;

        foreach (var slot in m_slots) {
            slot.PlayAnimation(ChangeType.StartToEndCycled);
        }

        // Mirror of ScrollLeft: the spare enters from the left, slots 0 to 5 move one step right,
        // and the rightmost slides out to x 340.
        m_extraSlot.gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3(-340f, -100f, m_slots[0].transform.localPosition.z),
            new Vector3(-262.5f, -2f, m_slots[0].transform.localPosition.z),
            0f,
            0.5f,
            ChangeType.StartToEnd);
        // The offset is decremented first, so this is the tool that becomes leftmost; e.g. offset
        // 1→0 loads index 0.
        m_extraSlot.tool = m_currentTools[m_scrollOffset];

        for (int i = 0; i < (c_capacity - 1); ++i) {
            Vector3 slotPos = m_slots[i].transform.localPosition;
            slotPos.x += 87.5f;
            m_slots[i].gameObject.AddComponent<LocalPositionChanger>().Change(
                slotPos,
                0f,
                0.5f,
                ChangeType.StartToEnd);
        }

        m_slots[(c_capacity - 1)].gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3(340f, -100f, -57f),
            0f,
            0.5f,
            ChangeType.StartToEnd);

        InventorySlot temp = m_slots[(c_capacity - 1)];
        m_slots = new List<InventorySlot>(m_slots.GetRange(0, c_capacity - 1));
        m_slots.Insert(0, m_extraSlot);
        m_extraSlot = temp;

        m_wheelLeftBig.gameObject.AddComponent<LocalRotationChanger>().Change(
            m_wheelLeftBig.angle - 360f,
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_wheelRightBig.gameObject.AddComponent<LocalRotationChanger>().Change(
            m_wheelRightBig.angle - 360f,
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_wheelLeftSmall.gameObject.AddComponent<LocalRotationChanger>().Change(
            -m_wheelLeftSmall.angle - 45f,
            0f,
            0.5f,
            ChangeType.StartToEnd);
        m_wheelRightSmall.gameObject.AddComponent<LocalRotationChanger>().Change(
            -m_wheelRightSmall.angle - 45f,
            0f,
            0.5f,
            ChangeType.StartToEnd);

        Invoke("StopScrolling", 0.5f);
    }

    private void ValidateScrollButtons() {
        // The left button (ScrollRight) is enabled only when the offset is above zero, the right
        // button (ScrollLeft) only when more than seven tools remain from the offset.
        m_buttonScrollLeft.enabled = m_scrollOffset > 0;
        m_buttonScrollRight.enabled = (m_toolsCount - m_scrollOffset) > c_capacity;
    }

    private void StopScrolling() {
        ValidateScrollButtons();
        m_scrollingInProgress = false;
        // The spare is stopped too, since it was animating as a visible slot when the scroll
        // began.
        foreach(var slot in m_slots) {
            slot.StopAnimation();
        }
        m_extraSlot.StopAnimation();
    }

    private void OnClear() {
        m_scrollOffset = 0;
        m_extraSlot.tool = null;
    }

    private void OnLoad() {
        m_toolsCount = m_currentTools.Count;
        ValidateScrollButtons();
    }


    private void OnActiveToolClick() {
        AudioSystem.PlaySound("common/take_item_from_inv", false);
    }

    private void OnIncompleteToolClick() {
        IngamePanel.ShowTip(Localization.GetString("incomplete_tool", "tips"));
    }

    void OnDrawGizmos() {
        // Editor-only outline of the screen area from (0, 0) to App.ScreenWidth by
        // App.ScreenHeight.
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector2(0f, 0f), new Vector3(App.ScreenWidth, 0f));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0f, App.ScreenHeight));
        Gizmos.DrawLine(new Vector3(0f, App.ScreenHeight), new Vector2(0f, 0f));
    }
}
