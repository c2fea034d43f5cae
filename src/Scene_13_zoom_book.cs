/*
 * Shows the zoomed book, whose pages, puzzle part, sign and text stay hidden until "14_pages" is
 * applied. Applying the pages reveals all of them, enables both localized page texts and makes the
 * puzzle part takeable. Taking it hides its layer.
 */
using UnityEngine;

public class Scene_13_zoom_book : QuestScene
{
    [SerializeField]
    ActiveZone m_zoneApplyPages;
    [SerializeField]
    Sprite m_layerPages;
    [SerializeField]
    Sprite m_layerPuzzlePart;
    [SerializeField]
    Sprite m_sign;
    [SerializeField]
    ActiveZone m_zoneTakePuzzlePart;
    [SerializeField]
    TextMesh m_leftPage;
    [SerializeField]
    TextMesh m_rightPage;
    [SerializeField]
    ActiveZone m_tipSign;

    public override void Awake()
    {
        base.Awake();
        CreateLevelLink("portal_back", "13_captain_room", Cursor.Type.MoveDown);
        ShowTipOnClick(m_zoneApplyPages, "13_tore_pages");
        ShowTipOnClick(m_tipSign, "13_sign");
        m_layerPages.Hide();
        m_sign.Hide();
        m_layerPuzzlePart.Hide();
        m_zoneTakePuzzlePart.Hide();

        // The text is loaded and wrapped, at widths 300 and 350, while the renderers are off, so
        // it is ready when the pages appear.
        m_leftPage.renderer.enabled = false;
        m_leftPage.text = Localization.GetString("13_ship_log_page_1", "tips");
        m_leftPage.AlignWords(300);

        m_rightPage.renderer.enabled = false;
        m_rightPage.text = Localization.GetString("13_ship_log_page_2", "tips");
        m_rightPage.AlignWords(350);

        AudioSystem.ContinueMusic();
    }

    public override void Start()
    {
        base.Start();

        Profiles.current.journal.GoalsAdd("goals_page_13_0");

        AddApplyToolTask("14_pages", m_zoneApplyPages, delegate(Task task)
        {
            GameState.Set("14_page_inplace", true);
            m_zoneApplyPages.Hide();
            ShowItemForTask(m_layerPages, task);
            ShowItemForTask(m_layerPuzzlePart, task);
            ShowItemForTask(m_sign, task);
            m_zoneTakePuzzlePart.Activate();
            m_leftPage.renderer.enabled = true;
            m_rightPage.renderer.enabled = true;

            // The journal page, sound, goal removal and fade happen only on a fresh completion. A
            // restored state shows the text at once.
            if (!task.complete)
            {
                Profiles.current.journal.AddPage("story_page_19");
                PlaySound("13/insert_pages");
                Profiles.current.journal.GoalsRemove("goals_page_13_0");
                m_leftPage.FadeInOldWay(1, 0.25f);
                m_rightPage.FadeInOldWay(1, 0.25f);
            }

            // The sign tip becomes clickable only after the pages are in place.
            m_tipSign.ignoreMouse = false;
        }, false);

        AddFindToolTask("13_puzzle_part", m_zoneTakePuzzlePart, delegate(Task task)
        {
            m_zoneTakePuzzlePart.Hide();
            HideItemForTask(m_layerPuzzlePart, task);
        });

        RecalcTasksFlag();
    }

    public override void FadeOut()
    {
        base.FadeOut();
        // The page texts fade over 0.25 alongside the base fade-out.
        m_leftPage.FadeOutOldWay(0.25f);
        m_rightPage.FadeOutOldWay(0.25f);
    }
}
