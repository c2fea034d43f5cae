using UnityEngine;

/// <summary>
/// Shows one sprite of a set at a time, starting with the first; stepping past either end wraps
/// around, as a dial does.
/// </summary>
public class SpriteSlideshow
{
	protected Sprite[] m_sprites;
	protected int m_index;

	public SpriteSlideshow(Sprite[] sprites)
	{
		m_sprites = sprites;
		m_index = 0;
		for (int i = 1; i < m_sprites.Length; i++)
		{
			HideSprite(m_sprites[i]);
		}
		ShowSprite(m_sprites[m_index]);
	}

	public void Show(int index)
	{
		if (index == m_index)
		{
			return;
		}
		HideSprite(m_sprites[m_index]);
		m_index = index;
		ShowSprite(m_sprites[m_index]);
	}

	public void ShowNext()
	{
		Show((m_index + 1) % m_sprites.Length);
	}

	public void ShowPrevious()
	{
		Show((m_index + m_sprites.Length - 1) % m_sprites.Length);
	}

	protected virtual void ShowSprite(Sprite spr)
	{
		spr.Show();
	}

	protected virtual void HideSprite(Sprite spr)
	{
		spr.Hide();
	}
}
