/*
 * Runs a sequence puzzle: nine signs must be clicked in the order in m_winSequnce. A correct click
 * advances m_progressCount, plays the sign's energy animation and raises the blue and red energy
 * sprites. A wrong click resets progress and animations. The last correct click completes the
 * game, while OnSkip replays the sequence through WinAnimation before completing.
 */
using System.Collections.Generic;
using UnityEngine;

// Water cave signs
public class MG30_Signs : MinigameScene
{
	private const int SIGN_COUNT = 9;
	private const float SIGN_GLOW_TIME = 0.25f;

	private List<GameElement> m_signs = new List<GameElement>();
	private int m_progressCount;
	private readonly int[] m_winSequnce = new int[] { 3, 1, 6, 7, 2, 4, 8, 5, 9 };
	[SerializeField] private Sprite m_redEnergy;
	[SerializeField] private Sprite m_blueEnergy;
	[SerializeField] private CompositionSequence m_bgLighting;
	/// <summary>
	/// Set for 0.3 seconds after each correct click, so clicks during the animation are ignored.
	/// </summary>
	private bool m_isBlock;
	private int m_indexToFire;

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "30_cave";
		ShowTipOnClick("tip_pyramid", "30_pyramid");
	}

	public override void Start()
	{
		base.Start();

		m_bgLighting.onFinish += sequence =>
		{
			PlaySound("30/mg_no_select");
			m_bgLighting.Play();
		};

		for (var i = 0; i < SIGN_COUNT; i++)
		{
			m_signs.Add(GetObject<GameElement>("sign" + (i + 1)));
			var signSprite = m_signs[i].GetObject<Sprite>("sp_" + m_signs[i].name);
			var energy = m_signs[i].GetObject<CompositionSequence>();
			energy.Hide();
			energy.Pause();

			signSprite.onMouseClick += sign =>
			{
				if (!m_complete && !m_isBlock)
				{
					// m_progressCount indexes the next expected sign; after two correct clicks,
					// the third must be sign 6.
					if (GetSignValue(sign.name) == m_winSequnce[m_progressCount])
					{
						ProgressUp();
						ProgressUpAnim(sign);
					}
					else
					{
						if (m_progressCount > 0)
						{
							PlaySound("30/mg_unselect_symbol");
						}
						PlaySound("30/mg_wrong_click");
						SkipProgress();
						SkipProgressAnim();
					}
				}
			};
			signSprite.onMouseEnter += sign =>
			{
				var currentOpacity = sign.gameObject.GetComponent<GameElement>().opacity;
				// Fade time scales with the remaining distance, giving a constant speed: from
				// opacity 0.6 it reaches 1 in 0.25 * 0.4 = 0.1 seconds.
				sign.gameObject.ReplaceComponent<OpacityChanger>()
					.Change(currentOpacity, 1f, 0, SIGN_GLOW_TIME * (1 - currentOpacity));
			};
			signSprite.onMouseLeave += sign =>
			{
				var currentOpacity = sign.gameObject.GetComponent<GameElement>().opacity;
				sign.gameObject.ReplaceComponent<OpacityChanger>()
					.Change(currentOpacity, 0f, 0, SIGN_GLOW_TIME * currentOpacity);
			};
		}
	}

	public override void OnSkip()
	{
		if (m_complete)
		{
			return;
		}
		m_complete = true;

		WinAnimation();
		Invoke("OnComplete", m_winSequnce.Length / 2 + 2);

		Profiles.current.journal.GoalsRemove("goals_page_30_0");
	}

	private int GetSignValue(string signName)
	{
		// Only the last character is read, so a name must end in a single digit; sp_sign7 gives 7.
		return int.Parse(signName[signName.Length - 1].ToString());
	}

	private void ProgressUp()
	{
		m_progressCount++;

		if (m_progressCount == m_winSequnce.Length)
		{
			Win();
		}
	}

	private void SkipProgress()
	{
		m_progressCount = 0;
	}

	private void ProgressUpAnim(MouseResponder sign)
	{
		PlaySoundMultiShot("30/mg_select_symbol");

		var energy = sign.transform.parent.GetObject<CompositionSequence>();
		energy.opacity = 1f;
		energy.Show();
		energy.Play();

		// The timer reads m_progressCount when it fires. Red jumps to 0.5 at step 1 and gains 0.1
		// through step 6, reaching 1.0; blue gains 0.111 per step, about 1 after nine.
		sign.gameObject.AddComponent<TimeBomb>().Initialize(0.3f).OnTime += () =>
		{
			m_blueEnergy.opacity += 0.111f;
			if (m_progressCount == 1)
			{
				m_redEnergy.opacity = 0.5f;
			}
			else if (m_progressCount <= m_winSequnce.Length - 3)
			{
				m_redEnergy.opacity += 0.1f;
			}
			m_isBlock = false;
		};
		m_isBlock = true;
	}

	private void SkipProgressAnim()
	{
		foreach (var sign in m_signs)
		{
			var energy = sign.GetObject<CompositionSequence>();
			energy.gameObject.AddComponent<OpacityChanger>()
				.Change(0f, 0f, 0.1f).onFinish += () =>
				{
					energy.Rewind(false);
					energy.Hide();
					energy.Pause();
				};
		}
		m_blueEnergy.opacity = 0f;
		m_redEnergy.opacity = 0f;
	}

	private void Win()
	{
		if (m_complete)
		{
			return;
		}
		m_complete = true;

		Profiles.current.journal.GoalsRemove("goals_page_30_0");
		Invoke("OnComplete", 2f);
	}

	private void WinAnimation()
	{
		// Integer division gives 9 / 2 + 1 = 5 seconds, when the last sign lights at 1 + 8 / 2;
		// OnSkip completes one second later.
		gameObject.AddComponent<TimeBomb>().Initialize(m_winSequnce.Length / 2 + 1).OnTime += () =>
		{
			PlaySound("30/mg_end");
		};

		SkipProgressAnim();

		AddTimer(1, time =>
		{
			for (var i = 0; i < m_winSequnce.Length; i++)
			{
				// Sign i fires i / 2 seconds after the one-second delay; m_indexToFire hands out
				// m_winSequnce entries in firing order, and m_signs[n - 1] holds sign n.
				AddTimer(i == 0 ? 0 : i / 2f, t =>
				{
					var sign = m_signs[m_winSequnce[m_indexToFire++] - 1];
					ProgressUpAnim(sign.GetObject<Sprite>("sp_" + sign.name));
				});
			}
		});
	}

	public override void OnComplete()
	{
		// The flag is built from this object's name; Scene_30_cave hides its portal once
		// 30_mg_signs_complete is set.
		GameState.SetIfNot(name + "_complete");

		App.LoadLevel("77_outro");
	}
}
