/*
 * Shows pending friend requests from FriendHelper.requests as a scrollable list and lets the
 * player accept or reject each one. Awake loads textures, sizes the dialog, attaches a Scroll
 * component and takes the request list. DialogPreInit draws the outer frame. On each call,
 * DialogInit resizes the scroll content to the request count, draws up to 30 rows with Accept and
 * Reject buttons, and draws arrows that move the Scroll component. A reply is sent through
 * DataServerCS, the message is deleted via Core, and MenuPanel resets its messages; the OK button
 * also switches the menu state and closes the dialog.
 */
using System.Collections;
using UnityEngine;

public class HelpFriendsDialog : Dialog
{
    private Texture panel;
    private Texture girlAva;
    private Texture boyAva;
    private Texture anon;
    public Texture arrowTop;
    public Texture arrowBottom;
    public Texture scrollButton;
    public Texture scrollBackground;
    private Texture CurrentTexture;
    private Scroll scroller;
    public GUISkin skinSmallFont;
    bool itsFirstTimeUse = false;

    int dlgWidth = 700;
    int dlgHeight = 450;
    public Vector2 scrollPosition = Vector2.zero;
    private GUIStyle tStyle = new GUIStyle();
    /// <summary>
    /// Each entry is read by the keys avatar, friendName, message, Texture, from, reason and
    /// typeId.
    /// </summary>
    ArrayList people = new ArrayList(); // массив хэштаблиц, хранит информацию о друзьях

    /// <summary>
    /// Subtracted from dlgHeight to get the visible list height: 450 - 90 = 360.
    /// </summary>
    int scrollOffset = 90;
    /// <summary>
    /// Content height of the scroll area, which never goes below the visible height once DialogInit
    /// has run.
    /// </summary>
    float scrollRectSizeY = 600;

    public HelpFriendsDialog()
    {

    }
    public void setFirstTimeUse(bool _itsFirstTimeUse)
    {
        itsFirstTimeUse = _itsFirstTimeUse;
    }
    void Awake()
    {
        panel = Core.loadTexture("GUI/panels/qwe");
        girlAva = Core.loadTexture("GUI/panels/avatar_girl");
        boyAva = Core.loadTexture("GUI/panels/avatar_boy");
        anon = Core.loadTexture("GUI/panels/avatar_nobody");

        LoadTextures();

        this.typeDialog = 121;

        height = dlgHeight;
        width = dlgWidth;
        isNO = false;

        BasicStart();

        // Content height starts equal to the viewport (360), so nothing scrolls until DialogInit
        // counts the requests.
        scrollRectSizeY = dlgHeight - scrollOffset;

        scroller = gameObject.AddComponent<Scroll>();
        // These unscaled rects are replaced by scaled ones in DialogInit whenever the content
        // height changes.
        scroller.SetTarget(new Rect(270, 260, dlgWidth - 190, dlgHeight - scrollOffset), new Rect(0, 0, dlgWidth - 190, scrollRectSizeY), false, true);

        tStyle.alignment = TextAnchor.MiddleCenter;
        tStyle.font = skin.label.font;
        tStyle.normal.textColor = DialogBase.shadowColor;

        people = FriendHelper.requests; // заполняем информацию о друзьях
    }
    public override void DialogPreInit(int wnd)
    {
        // Centres the frame on a 1024-wide layout: (1024 - 700) / 2 = 162, then shifted by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }
    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(Dialog.backWnd, new Rect(40, 70, dlgWidth - 65, dlgHeight - scrollOffset), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(Dialog.backWnd, new Rect(40, 70, dlgWidth - 65, dlgHeight - scrollOffset), 8, 8, 8, 8);
        float tempRectSizeY = scrollRectSizeY;
        // For example, 5 requests with a 100 px panel give 425, which exceeds 360 and enables
        // scrolling; 3 requests give 255, which is raised to 360 below.
        scrollRectSizeY = people.Count * panel.height * 0.85f;// определяем захватываемую часть
        // Scroll is only retargeted when the height changes, and its rects are scaled by
        // scaleForResolution.
        if (tempRectSizeY != scrollRectSizeY)
        {
            scroller.SetTarget(new Rect(270 * scaleForResolution + 0, 210 * scaleForResolution, (dlgWidth - 60) * scaleForResolution, (dlgHeight - scrollOffset) * scaleForResolution),
                new Rect(0, 0, (dlgWidth - 60) * scaleForResolution, scrollRectSizeY * scaleForResolution), false, true);
        }

        if (scrollRectSizeY > dlgHeight - scrollOffset)
        {
            scroller.ActivateMove();
            scrollPosition = scroller.GetScrollPosition();
        }
        else
        {
            scrollRectSizeY = dlgHeight - scrollOffset;
            scroller.DeactivateMove();
        }

        GUIStyle besedkaStyle = new GUIStyle();
        besedkaStyle.font = skinSmallFont.font;
        besedkaStyle.alignment = TextAnchor.MiddleCenter;
        besedkaStyle.normal.textColor = DialogBase.highlightColor;

        // The Scroll component works in scaled pixels, so its position is divided by
        // scaleForResolution before it is passed to the unscaled scroll view.
        scrollPosition = GUI.BeginScrollView(new Rect(40, 70, dlgWidth - 45, dlgHeight - scrollOffset), scrollPosition / scaleForResolution, new Rect(0, 0, dlgWidth, scrollRectSizeY), false, true);
        // At most 30 rows are drawn, although the content height counts every request.
        for (int i = 0; i < people.Count && i < 30; i++) // цикл выводящий друзей на экран
        {
            Hashtable fri = (Hashtable)people[i];

            // Graphics.DrawTexture draws at once, so separators are drawn only on Repaint events
            // and not on layout or input events.
            if (Event.current.type.Equals(EventType.Repaint))
            {
                if (i != 0)
                {
                    // A separator sits at the top of every row except the first, at a pitch of 0.8
                    // panel heights, and is drawn only when it falls inside the visible 360 px
                    // band.
                    int tmp = (int)(i * (panel.height * 0.8f) + 20);
                    if (tmp - scrollPosition.y > 0 && tmp - scrollPosition.y < dlgHeight - scrollOffset)
                    {
                        Graphics.DrawTexture(new Rect(10, tmp, dlgWidth - 80, 1), Dialog.backWnd, new Rect(10, 0, 90, 1), 0, 0, 0, 0);
                    }
                }
            }

            if (fri != null)
            {
                if (fri["avatar"] != null)
                {
                    // Avatar 0 or 1 draws the boy picture and 2 the girl picture; any other
                    // non-null value draws no avatar, and a missing avatar draws the anonymous
                    // one.
                    if (System.Convert.ToInt32(fri["avatar"]) == 1 | System.Convert.ToInt32(fri["avatar"]) == 0)
                    {
                        GUI.DrawTexture(new Rect(91 - panel.width * 0.8f / 2, i * (panel.height * 0.8f) + 23, boyAva.width, boyAva.height), boyAva);
                    }
                    else if (System.Convert.ToInt32(fri["avatar"]) == 2)
                    {
                        GUI.DrawTexture(new Rect(91 - panel.width * 0.8f / 2, i * (panel.height * 0.8f) + 23, girlAva.width, girlAva.height), girlAva);
                    }
                }
                else
                {
                    GUI.DrawTexture(new Rect(91 - panel.width * 0.8f / 2, i * (panel.height * 0.8f) + 23, anon.width, anon.height), anon);
                }
                // The panel frame is drawn after the avatar, so it lies on top of it.
                GUI.DrawTexture(new Rect(88 - panel.width * 0.8f / 2, i * (panel.height * 0.8f) + 20, panel.width * 0.79f, panel.height * 0.8f), panel);

                // Shows the 1-based row number.
                GUI.Label(new Rect(2, i * (panel.height * 0.8f) + 40, 50, 30), (i + 1).ToString());

                GUI.Label(new Rect(panel.width + 120, i * (panel.height * 0.8f) + 20, 250, 30), (string)fri["friendName"]);

                GUI.Label(new Rect(panel.width + 120, i * (panel.height * 0.8f) + 35, 250, 60), (string)fri["message"]);
                // The picture path comes from the entry's Texture key and is loaded again for each
                // row on every call.
                CurrentTexture = Core.loadTexture((string)fri["Texture"]);
                GUI.DrawTexture(new Rect(88 - panel.width * 0.8f / 2 + 70, i * (panel.height * 0.8f) + 17, CurrentTexture.width * 0.7f, CurrentTexture.height * 0.7f), CurrentTexture);
                // The buttons use their own row pitch of 0.79 panel heights.
                DrawAcceptButton(i);
                DrawRejectButton(i);
            }
        }
        GUI.EndScrollView();

        // The custom knob and arrows appear only when the content is taller than the viewport.
        if (scrollRectSizeY > dlgHeight - scrollOffset)
        {
            if (GUIMouseHandler.GetMousePhase() == GUIMouseHandler.mouseStates.press || GUIMouseHandler.GetMousePhase() == GUIMouseHandler.mouseStates.hold)
            {
                // Maps scrollPosition.y onto a track that starts at y 70 and spans about dlgHeight
                // - 100 = 350 px.
                GUI.DrawTexture(new Rect(678, scrollPosition.y * (dlgHeight - 100) / ((scrollRectSizeY - dlgHeight + 155) * scaleForResolution) + 70, scrollButton.width * 0.7f, scrollButton.height * 0.7f), scrollButton);

                // The scrollbar background is shown only while the mouse is pressed or held, and
                // is cleared otherwise.
                GUI.skin.verticalScrollbar.normal.background = (Texture2D)scrollBackground;
            }
            else GUI.skin.verticalScrollbar.normal.background = null;
            if (!scroller.itsTopPos())
            {
                GUI.DrawTexture(new Rect(dlgWidth / 3 - arrowTop.width / 2 + 45, 45, arrowTop.width * 2, arrowTop.height), arrowTop);
                // An invisible button over the arrow picture; each click scrolls up by one panel
                // height.
                if (GUI.Button(new Rect(dlgWidth / 3 - arrowTop.width / 2 + 45, 45, arrowTop.width * 2, arrowTop.height), ""))
                {
                    scroller.OffsetBy(new Vector2(0, -panel.height));
                }
            }
            if (!scroller.itsBottomPos())
            {
                GUI.DrawTexture(new Rect(dlgWidth / 3 - arrowBottom.width / 2 + 45, dlgHeight - 20, arrowBottom.width * 2, arrowBottom.height), arrowBottom);
                if (GUI.Button(new Rect(dlgWidth / 3 - arrowBottom.width / 2 + 45, dlgHeight - 20, arrowBottom.width * 2, arrowBottom.height), ""))
                {
                    // Scrolls down by one panel height.
                    scroller.OffsetBy(new Vector2(0, panel.height));
                }
            }
        }
    }
    void DrawAcceptButton(int i) // рисуеться кнопка принять
    {
        GUI.DrawTexture(new Rect(580 - Dialog.btnGold1.width / 2, i * (panel.height * 0.79f) + 30, Dialog.btnGold1.width * 0.8f, Dialog.btnGold1.height * 0.5f), Dialog.btnGold1);
        if (GUI.Button(new Rect(580 - Dialog.btnGold1.width / 2, i * (panel.height * 0.79f) + 30, Dialog.btnGold1.width * 0.8f, Dialog.btnGold1.height * 0.5f), ""))
        {
            // The reply goes to the sender in from, with type "accept" plus the entry's typeId and
            // the original reason.
            string friendID = (string)((Hashtable)people[i])["from"];
            string reason = (string)((Hashtable)people[i])["reason"];
            // The coroutine is started on MenuPanel.Instance, so it belongs to that object and not
            // to this dialog.
            MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(friendID, "accept" + (string)((Hashtable)people[i])["typeId"], reason));
            Core.DeleteMessage((Hashtable)people[i]);
            MenuPanel.Instance.ResetMessages();
            Debug.Log("Accept");
        }
        // The localized caption is drawn over the button area after the click check.
        GUI.Label(new Rect(510, i * (panel.height * 0.79f) + 30, 100, 30), _("accept"), tStyle);
    }
    void DrawRejectButton(int i)  // рисуеться кнопка отклонить
    {
        GUI.DrawTexture(new Rect(580 - Dialog.btnGold1.width / 2, i * (panel.height * 0.79f) + 60, Dialog.btnGold1.width * 0.8f, Dialog.btnGold1.height * 0.5f), Dialog.btnGold1);
        if (GUI.Button(new Rect(580 - Dialog.btnGold1.width / 2, i * (panel.height * 0.79f) + 60, Dialog.btnGold1.width * 0.8f, Dialog.btnGold1.height * 0.5f), ""))
        {
            string friendID = (string)((Hashtable)people[i])["from"];
            string reason = (string)((Hashtable)people[i])["reason"];
            // Same as accept, but with the "reject" prefix on typeId.
            MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(friendID, "reject" + (string)((Hashtable)people[i])["typeId"], reason));
            Core.DeleteMessage((Hashtable)people[i]);
            Debug.Log("Reject");
            MenuPanel.Instance.ResetMessages();
        }
        GUI.Label(new Rect(510, i * (panel.height * 0.79f) + 60, 100, 30), _("reject"), tStyle);
    }
    void OnVisitClicked(int userId)
    {
        Debug.Log("OnVisitClicked : userId = " + userId);
    }
    public override void OnOkBtnClicked()
    {
        // Messages are reset before the menu state changes and the dialog is deactivated.
        MenuPanel.Instance.ResetMessages();
        MenuPanel.Instance.ActivateState("menuFriendsBtn");
        Deactivate();
    }

}
