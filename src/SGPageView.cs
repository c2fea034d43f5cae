/*
 * Shows one strategy guide page: a text block on the left and a column of shrunken screenshots on
 * the right. LoadResources creates the text and sprites and must run before Init, which lays the
 * images out and hooks their clicks. Clicking a thumbnail animates it to full size at the page
 * centre, and clicking it again animates it back. No other image opens until that return finishes.
 * Show, Hide, the fades and the opacity property treat all images and the text as one unit.
 */
using UnityEngine;

public class SGPageView : GameElement
{
    private readonly Vector3 START_IMG_POS = new Vector3(350, 220, -1);
    private readonly Vector3 TEXT_POS = new Vector3(-395, 280, -1);
    /// <summary>
    /// Thumbnail scale; an active image animates between this and full size.
    /// </summary>
    private const float DECREASE_SCALE = 0.27f;
    private const float IMAGE_ANIM_TIME = 0.2f;
    private const float SPACE_BETWEEN_IMAGE = 10;                                         
    private const float TEXT_ALIGN = 630;
    private const float SHOW_HIDE_PAGE_TIME = 0.3f;
    [SerializeField]
    private TextMesh m_text;
    [SerializeField]
    private Sprite[] m_images;
    private Sprite activeImage;
    private Vector3 imagePosBeforActivation;
    /// <summary>
    /// Reads the first image's opacity, or 0 with no images. Writing clamps the value to 0..1 and
    /// applies it to every image and to the text's alpha.
    /// </summary>
    public float opacity
    {
        get { return (m_images.Length > 0) ? m_images[0].opacity : 0; }
        set
        {
            float opacity = Mathf.Clamp01(value);
            foreach(var image in m_images)
            {
                image.opacity = opacity;
            }
            Color newCol = m_text.renderer.material.color;
            newCol.a = opacity;
            m_text.renderer.material.color = newCol;
        }
    }

    public void LoadResources(string text, string[] imageNames)
    {
        float charSize = 9.0f;
        // Long pages, over 1000 characters, use a slightly smaller character size.
        if (text.Length > 1000) charSize = 8.2f;
        m_text = TextMeshExtensions.CreateTextMesh(text, "himalaya", charSize, true, TEXT_ALIGN, "\t");
        m_text.anchor = TextAnchor.UpperLeft;
        m_text.transform.parent = this.transform;
        m_text.transform.localPosition = TEXT_POS;
        m_text.renderer.sharedMaterial.color = new Color(1, 0.9f, 0.57f, 1f);

        m_images = new Sprite[imageNames.Length];
        for(int i = 0; i < imageNames.Length; ++i)
        {
            // Image names arrive without extension and are loaded from the guide's screens folder.
            Texture image = Resources.Load("strategy_guide/screens/" + imageNames[i]) as Texture;
            m_images[i] = Sprite.Create(image.name, ShaderHelper.Find("Sprites/Normal"), image);
            m_images[i].transform.parent = this.transform;
            // A centred hot spot makes positioning and scaling refer to the image centre.
            m_images[i].hotSpot = new Vector2(m_images[i].width / 2.0f, m_images[i].height / 2.0f);
            m_images[i].Resize();
        }
    }

    public void Init()
    {
        for (int i = 0; i < m_images.Length; ++i)
        {
            // Thumbnails stack downward from START_IMG_POS, each step being its scaled height plus
            // 10. For images 400 high, the step is 400*0.27+10 = 118, so the third one (i = 2)
            // sits at y = 220-236 = -16.
            m_images[i].transform.localPosition = new Vector3(START_IMG_POS.x, START_IMG_POS.y - ((m_images[i].height * DECREASE_SCALE) + SPACE_BETWEEN_IMAGE) * i, START_IMG_POS.z);
            m_images[i].scale = new Vector2(DECREASE_SCALE, DECREASE_SCALE);
            m_images[i].onMouseClick += (image) => 
            {
                // Clicking the open image closes it, and any image opens only while none is
                // active. activeImage clears only when the closing scale finishes, so clicks
                // during that animation are ignored.
                if (image == activeImage)
                {
                    DeactivateImage();
                }
                else if (activeImage == null)
                {
                    ActivateImage(image as Sprite);
                }
            };
        }
    }

    private void ActivateImage(Sprite image)
    {
        // While a ScaleChanger is still attached to the image, the click does nothing.
        if (activeImage != image && image.GetComponent<ScaleChanger>() == null)
        {
            // Saved before z is lowered, so DeactivateImage moves the image back to this exact
            // position.
            imagePosBeforActivation = image.transform.localPosition;
            image.z--;
            image.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1), Vector3.one, 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd);
            image.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(0, 0, image.z), 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd);
            activeImage = image;
        }
    }

    private void DeactivateImage()
    {
        if (activeImage != null && activeImage.GetComponent<ScaleChanger>() == null)
        {
            activeImage.gameObject
                       .AddComponent<ScaleChanger>()
                       .Change(Vector3.one, new Vector3(DECREASE_SCALE, DECREASE_SCALE, 1), 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd)
                       .onFinish += () => { activeImage = null; };
            activeImage.gameObject.AddComponent<LocalPositionChanger>().Change(imagePosBeforActivation, 0, IMAGE_ANIM_TIME, ChangeType.StartToEnd);
        }
    }

    public void Show()
    {
        m_text.renderer.enabled = true;
        foreach (var image in m_images)
        {
            image.Show();
        }
    }

    public void Hide()
    {
        m_text.renderer.enabled = false;
        foreach (var image in m_images)
        {
            image.Hide();
        }
    }

    public float FadeIn()
    {
        foreach (var image in m_images)
        {
            image.gameObject
                 .AddComponent<OpacityChanger>()
                 .Change(1.0f, 0, SHOW_HIDE_PAGE_TIME, ChangeType.StartToEnd);
        }
        m_text.FadeInOldWay(1.0f, SHOW_HIDE_PAGE_TIME);
        // Returns the duration so the caller can wait for the fade to complete.
        return SHOW_HIDE_PAGE_TIME;
    }

    public float FadeOut()
    {
        foreach (var image in m_images)
        {
            image.gameObject
                 .AddComponent<OpacityChanger>()
                 .Change(0, 0, SHOW_HIDE_PAGE_TIME, ChangeType.StartToEnd);
        }
        m_text.FadeOutOldWay(SHOW_HIDE_PAGE_TIME);
        return SHOW_HIDE_PAGE_TIME;
    }
}
