/*
 * Holds one combat unit's stats and applies attacks, spells, healing, mana and boosts to them,
 * redrawing through FighterAnimation only when animate is true. SetCard must run first: it resets
 * debuffs, folds the synergy boost and enabled items into a fresh Boost, and derives health and
 * mana from the card's per-level stats. With animation, setupComplete stays false until the
 * SpawnStuff coroutine reveals the card; without animation, it is set at once. Every per-level
 * lookup indexes with level - 1, so a level of 1 reads the first entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fighter : MonoBehaviour
{
	[Header("Globals")]
	public FighterAnimation animator;

    [Header("Locals")]
    public FightPosition fightPosition;

	[Header("Fighter stats")]
	public float initiative;
	public Card cardData;
	public List<Item> items;
	public Boost boost;
	public Boost synergyBoost;
	public int maxHealth;
	public int health;
	public int maxMana;
	public int mana;
	public bool setupComplete;

	[Header("Debuffs")]
	public int stun;
	public bool healReduction;
	public bool poweredUp;
	public int poison;
	public int defenseDebuff;
	public int shieldDebuff;

	[Header("Fight variables")]
	public List<Fighter> allies = new List<Fighter>();
    public List<Fighter> enemies = new List<Fighter>();

	public void SetCard(Card card, List<Item> items, Boost synergyBoost, bool animate, bool testMode)
	{
		setupComplete = false;
		if (animate)
		{
			animator.ResetAnimation();
		}

		cardData = card;
		this.synergyBoost = synergyBoost;
		this.items = items;
		boost = new Boost();
		defenseDebuff = 0;
		shieldDebuff = 0;
		healReduction = false;
		poweredUp = false;
		poison = 0;
		SetStun(0, animate);
		
                // Handle empty card
		if (card == null)
		{
			// An empty slot gets nonzero maxima, so UpdateBars can divide by them, but zero
			// health, so IsAlive reports false.
			maxHealth = maxMana = 100;
			health = mana = 0;
			if (animate)
			{
				animator.UpdateBars(this);
			}
			setupComplete = true;
			return;
		}

		// Setup synergy boost
		boost.AddBoost(synergyBoost);

		// Add items to boost
		for (int i = 0; i < items.Count; i++)
		{
			if (!items[i].isDisabled)
			{	
				boost.AddItem(items[i].data);
				if (items[i].data.fighterSprite != null && animate)
				{
					animator.buffIndicator.sprite = items[i].data.fighterSprite;
					animator.buffIndicator.enabled = true;
				}
			}
		}

		// Set up health and mana bars
		maxHealth = health = Mathf.RoundToInt((card.data.health[card.level - 1] + boost.health) * (1f + boost.healthPercent / 100f));
		if (testMode)
		{
			// GetMagic reads the boost, so the SpellVigor bonus works only because items were
			// already added above.
			maxHealth = health = health * 10;
			if(cardData.data.spell.GetType() == typeof(SpellVigor))
			{
				maxHealth = health += GetMagic() * 10;
			}
		}
		maxMana = card.data.maxMana;
		mana = card.data.startMana + boost.mana;

		// Animation
		if (animate)
		{
			animator.UpdateBars(this);
			animator.visuals.SetCard(card, boost, defenseDebuff, shieldDebuff);
			animator.cardCanvasGroup.alpha = 0f;
			StartCoroutine(SpawnStuff());
		}
		else
		{
			setupComplete = true;
		}
	}

	IEnumerator SpawnStuff()
	{
		animator.SpawnCharacter(cardData.data.icon);
		for (int i = 0; i < items.Count; i++)
		{
			yield return new WaitForSeconds(FighterAnimation.ITEM_SPAWN_DELAY);
			animator.SpawnItem(i, items[i].data.icon, items[i].isDisabled); 
		}
		// Pads the wait up to CHAR_SPAWN_TIME after the item delays. Two items use 0.2 s and leave
		// 0.2 s; four or more leave no extra wait.
		yield return new WaitForSeconds(Mathf.Max(FighterAnimation.CHAR_SPAWN_TIME - FighterAnimation.ITEM_SPAWN_DELAY * items.Count, 0f));

		// Set up common indicators
		animator.spellShield.SetActive(boost.spellShield);
		animator.vigorIndicator.SetActive(poweredUp);
		animator.thornsIndicator.SetActive(boost.thorns > 0);
		
		// Unhide.
		animator.cardCanvasGroup.alpha = 1f;
		setupComplete = true;
	}

	public bool IsAlive()
	{
		return health > 0;
	}

	public int CalculateDamage(Fighter defender, bool isCrit)
	{
		int amount = GetDamage(isCrit);
		// Defense, already reduced by the attacker's armorPierce, cuts damage by a percentage with
		// integer division, and the result never drops below 5. Example: 50 damage against 30
		// defense gives 50 * 70 / 100 = 35; 6 damage against 80 defense gives 1, which is raised
		// to 5.
		amount = Mathf.Max(5, amount * (100 - defender.GetDefense(boost.armorPierce)) / 100);
		return amount;
	}

	/// <summary>
	/// Random.Range(0, 100) returns 0 to 99, so each chance stat acts as a percentage: dodge 25
	/// misses on rolls of 75 or more, and dodge 100 always misses. On a hit, stun and mana burn are
	/// rolled before damage. Thorns strike back only if the defender survives.
	/// </summary>
	public void BasicAttack(Fighter defender, bool animate)
	{
		// Determine dodge
		if (Random.Range(0, 100) >= defender.boost.dodge)
		{
			// Determine stun
			if (Random.Range(0, 100) < boost.stun)
			{
				defender.SetStun(1, animate);
			}

			// Determine mana burn
			if (Random.Range(0, 100) < boost.manaBurnChance)
			{
				defender.TakeManaDamage(boost.manaBurnAmount, animate);
			}

			// Dealing damage (after determining stun for stat preservation
			// when attacker is defeated)
			bool isCrit = Random.Range(0, 100) < boost.crit;
			defender.TakeDamage(CalculateDamage(defender, isCrit), animate);
			if (animate)
			{
				defender.animator.ShowAttackEffect(isCrit);
			}

			// Thorn damage
			if (defender.IsAlive() && defender.boost.thorns > 0)
			{
				TakeDamage(defender.boost.thorns, animate);
			}
		}
		else
		{
			if (animate)
			{
				defender.animator.ShowDodge();
			}
		}
	}

	public void UseMagic(bool animate, Player testPlayer = null)
	{
		cardData.data.spell.UseSpell(allies, enemies, animate, testPlayer);
		// Subtracts maxMana instead of zeroing, so any surplus carries over: 130 of 100 leaves 30.
		mana -= maxMana;
		if (animate)
		{
			animator.UpdateBars(this);
		}
	}

	public void GenerateMana(bool animate)
	{
		// The gain is a flat 15 plus the boost, with no cap at maxMana.
		mana += 15 + boost.manaGeneration;
		if (animate)
		{
			animator.UpdateBars(this);
		}
	}

	public void HealDamage(int heal, bool animate)
	{
		if (heal == 0) return;
		// Heal reduction keeps 40 percent, so a heal of 25 becomes 10. The result is then capped
		// at maxHealth.
		if (healReduction) heal = Mathf.RoundToInt(heal * 0.4f);
		health = Mathf.Min(maxHealth, health + heal);
		if (animate)
		{
			animator.UpdateBars(this);
			animator.healEffect.Play();
		}
	}

	/// <summary>
	/// Health may fall below zero; UpdateBars shows it as 0. Stun is cleared and the death
	/// animation started only on the animated path.
	/// </summary>
	public void TakeDamage(int damage, bool animate)
	{
		// Damage
		health -= damage;
		if (animate)
		{
			animator.UpdateBars(this);
		}

		if (animate && !IsAlive())
		{
			SetStun(0, animate);
			StartCoroutine(animator.DieAnimation(FighterAnimation.DEATH_TIME));
		}
	}

	public void TakeManaDamage(int damage, bool animate)
	{
		mana = Mathf.Max(0, mana - damage);
		if (animate)
		{
			animator.ShowManaBurnEffect();
			animator.UpdateBars(this);
		}
	}

	public void AddBoost(Boost boosted, int defDebuff, int shldDebuff, bool animate)
	{
		boost.AddBoost(boosted);
		// Debuffs keep the strongest value instead of stacking: 20 followed by 10 stays 20.
		defenseDebuff = Mathf.Max(defenseDebuff, defDebuff);
		shieldDebuff = Mathf.Max(shieldDebuff, shldDebuff);

		// Animation
		if (animate)
		{
			animator.visuals.SetCard(cardData, boost, defenseDebuff, shieldDebuff);
		}
	}

	public void SetStun(int duration, bool animate)
	{
		stun = duration;
		if (animate)
		{
			animator.stunIndicator.SetActive(duration > 0);
		}
	}

	public bool CanUseMagic()
	{
		return mana >= maxMana;
	}

	public int GetDamage(bool isCrit)
	{
		float multiplier = isCrit ? 2 : 1;
		// A crit doubles the sum of base and flat boost damage, so (40 + 5) * 2 = 90.
		return Mathf.RoundToInt((cardData.data.damage[cardData.level - 1] + boost.damage) * multiplier);
	}

	public int GetMagic()
	{
		// boost.magic is a percent bonus: base 50 with a bonus of 20 gives round(50 * 1.2) = 60.
		return Mathf.RoundToInt(cardData.data.magic[cardData.level - 1] * (1f + boost.magic * 0.01f));
	}

	public int GetDefense(int pierce)
	{
		// Defense is capped at 80 before pierce scales it down. A base of 70 plus a boost of 20
		// caps at 80, and pierce 25 then gives 80 * 75 / 100 = 60.
		return (Mathf.Min(80, cardData.data.defense[cardData.level - 1] +  boost.defense) * (100 - pierce)) / 100;
	}

	public int GetShield(int pierce)
	{
		// Follows the same cap-then-pierce rule as GetDefense, applied to shield.
		return (Mathf.Min(80, cardData.data.shield[cardData.level - 1] +  boost.shield) * (100 - pierce)) / 100;
	}

	public enum FightPosition
    {
        LEFT_TOP,
        LEFT_BOT,
        RIGHT_TOP,
        RIGHT_BOT,
    }
}
