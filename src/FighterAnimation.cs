/*
 * Drives one fighter's on-screen presentation: bar fills and texts, status icons, spawned
 * character and item sprites, and particle effects. Spawned sprites are tweened out from the deck
 * panel with DOTween and kept in a private list, so ResetAnimation can destroy them and
 * DieAnimation can fade them. Fighter shares the timing constants, sequences spawning around them
 * and passes DEATH_TIME to DieAnimation. The Send methods launch a trail particle from the
 * character panel toward a given position.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FighterAnimation : MonoBehaviour 
{
	/// <summary>
	/// Times are in seconds. Fighter waits ITEM_SPAWN_DELAY between items and pads to
	/// CHAR_SPAWN_TIME; each item's tween itself lasts ITEM_SPAWN_TIME.
	/// </summary>
	public const float CHAR_SPAWN_TIME = 0.4f;
	public const float ITEM_SPAWN_TIME = 0.3f;
	public const float ITEM_SPAWN_DELAY = 0.1f;
	public const float DEATH_TIME = 0.4f;

	public PlayingCard visuals;
    public TeamLifeMeter teamLife;
	public CanvasGroup cardCanvasGroup;

	[Header("Health bar")]
	public Image healthBar;
	public Text healthText;
	public Image bleedIcon;
	public Image poisonIcon;

	[Header("Mana bar")]
	public Image manaBar;
	public Text manaText;

	[Header("Deck Panel")]
	public Transform deckPanel;
	public Transform characterPanel;
	public Transform characterPrefab;
	/// <summary>
	/// Holds every spawned character and item transform, so reset and death can reach them later.
	/// </summary>
	private List<Transform> stuff = new List<Transform>();

	[Header("Item panel")]
	public Transform itemPanel;
	public Transform itemPrefab;

	[Header("Visual indicators")]
	public GameObject spellShield;
	public GameObject thornsIndicator;
	public GameObject stunIndicator;
	public GameObject vigorIndicator;
	public SpriteRenderer buffIndicator;

	[Header("Status effects")]
	public TrailParticle singleParticle;
	public TrailParticle stunParticle;
	public TrailParticle trueParticle;

	public ParticleSystem slashEffect;
	public ParticleSystem critEffect;
	public ParticleSystem healEffect;
	public ParticleSystem multiEffect;
	public ParticleSystem manaBurnEffect;
	public ParticleSystem dodgeEffect;
	public ParticleSystem bleedEffect;
	public ParticleSystem debuffEffect;
	public ParticleSystem poisonEffect;

    /// <summary>
    /// Leaves stunIndicator and the bleed and poison icons alone; Fighter.SetCard clears the stun
    /// indicator through SetStun, and UpdateBars sets the icons.
    /// </summary>
    public void ResetAnimation()
    {
		// Destroy card and items
		for (int i = 0; i < stuff.Count; i++)
        {
            Destroy(stuff[i].gameObject);
        }
        stuff.Clear();

		// Destroy buff icon
		buffIndicator.enabled = false;

		// Hide card
		cardCanvasGroup.alpha = 0f;
		
		// Visual indicators
		spellShield.SetActive(false);
		vigorIndicator.SetActive(false);
		thornsIndicator.SetActive(false);
    }

	public void UpdateBars(Fighter fighter)
	{
		// Update health
		int displayHealth = Mathf.Max(0, fighter.health);
		// Negative health is shown as 0, and maxHealth must be nonzero for the fill to be
		// meaningful.
		healthBar.fillAmount = (float)displayHealth / fighter.maxHealth;
		healthText.text = displayHealth + "/" + fighter.maxHealth;

		// Bleed
		bleedIcon.enabled = fighter.healReduction;

		// Vigor
		vigorIndicator.SetActive(fighter.poweredUp);

		// Poison
		poisonIcon.enabled = fighter.poison > 0;

		// Update mana
		manaBar.fillAmount = Mathf.Min(1f, fighter.mana / (float)fighter.maxMana);
		// The fill above is capped at 1 because mana can exceed maxMana, but the text shows the
		// raw amount, for example 130/100.
		manaText.text = fighter.mana + "/" + fighter.maxMana;
	}

	public void SpawnCharacter(Sprite sprite)
	{
		// Create character
		Transform t = Instantiate(characterPrefab, deckPanel.position, Quaternion.identity, transform);
		// The prefab must carry a SpriteRenderer. It spawns at the deck panel and moves to the
		// character panel.
		t.GetComponent<SpriteRenderer>().sprite = sprite;
		t.DOMove(characterPanel.position, CHAR_SPAWN_TIME);
		stuff.Add(t);
	}

	public void SpawnItem(int index, Sprite sprite, bool disabled)
	{
		// Create item and move it to its slot in the item panel
		Transform t = Instantiate(itemPrefab, deckPanel.position, Quaternion.identity, transform);
		t.GetComponent<SpriteRenderer>().sprite = sprite;
		// The item prefab needs a child named Cross, which is shown for disabled items.
		t.Find("Cross").gameObject.SetActive(disabled);
		// Items stack downward 0.7 units apart, so index 2 lands 1.4 below itemPanel.
		Vector3 target = itemPanel.position + Vector3.down * index * 0.7f;
		t.DOMove(target, ITEM_SPAWN_TIME);
		stuff.Add(t);
	}

	public IEnumerator DieAnimation(float duration)
	{
        // Shrink the team life.
        teamLife.LoseLife();

		// Make things fade away
		for (int i = 0; i < stuff.Count; i++)
		{
			// Each spawned sprite needs a SpriteFadeAway component. The sprites fade over the
			// fixed DEATH_TIME, while the card below fades over duration.
			stuff[i].GetComponent<SpriteFadeAway>().Fade(DEATH_TIME);
		}

		// Visual indicators
		spellShield.SetActive(false);
		vigorIndicator.SetActive(false);
		thornsIndicator.SetActive(false);
		buffIndicator.enabled = false;

		// Make it fade.
		float time = 0f;
		// Fades the card frame by frame. The last step may push time / duration past 1, and
		// Mathf.Lerp clamps that to 0.
		while (time < duration)
		{
			time += Time.deltaTime;
			cardCanvasGroup.alpha = Mathf.Lerp(1f, 0f, time / duration);
			yield return null;
		}
		yield break;
	}

	public void ShowAttackEffect(bool isCrit)
	{
		if (isCrit)
		{
			// Crits shake twice as long and twice as far as normal hits.
			transform.DOShakePosition(0.2f, 0.2f, 1);
			ShowCritEffect();
		}
		else
		{
			transform.DOShakePosition(0.1f, 0.1f, 1);
			ShowSlashEffect();
		}
	}

	public void SendSingleEffect(Vector3 target)
	{
		// The particle starts at the character panel, and Setup receives the destination.
		GameObject particle = GameObject.Instantiate(singleParticle.gameObject, characterPanel.position, Quaternion.identity);
		particle.GetComponent<TrailParticle>().Setup(target);
	}

	public void SendStunEffect(Vector3 target)
	{
		GameObject particle = GameObject.Instantiate(stunParticle.gameObject, characterPanel.position, Quaternion.identity);
		particle.GetComponent<TrailParticle>().Setup(target);
	}

	public void SendTrueEffect(Vector3 target)
	{
		GameObject particle = GameObject.Instantiate(trueParticle.gameObject, characterPanel.position, Quaternion.identity);
		particle.GetComponent<TrailParticle>().Setup(target);
	}

	public void ShowSlashEffect()
	{
		slashEffect.Play();
	}

	public void ShowCritEffect()
	{
		critEffect.Play();
	}

	public void ShowDodge()
	{
		dodgeEffect.Play();
	}

	public void ShowManaBurnEffect()
	{
		manaBurnEffect.Play();
	}

	public void ShowMultiEffect()
	{
		multiEffect.Play();
	}

	public void ShowBleedEffect()
	{
		bleedEffect.Play();
	}

	public void ShowDebuffEffect()
	{
		debuffEffect.Play();
	}

	public void ShowPoisonEffect()
	{
		poisonEffect.Play();
	}
}
