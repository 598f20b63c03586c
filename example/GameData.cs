/*
 * Builds the game's assets from a JSON file in two passes. The first pass makes one object per
 * spell, item and card, names it from the JSON, gives it a blank sprite and records it in a
 * by-name table. The second pass sets each object's fields from its JSON entry by reflection, and
 * a field typed as a card, item or spell is looked up in those tables, so an entry may refer to
 * one listed after it. The synergy library is then filled per team and school, and the icon
 * library gets its fields plus blank sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Reads data/game.json into the game's assets, as the engine loads them: cards, items, one asset
/// per spell, the synergy library and the icon library. Sprites are blank placeholders.
/// </summary>
public class GameData
{
    public CardData[] cards;
    public ItemData[] items;
    public SpellBase[] spells;
    public SynergyLibrary synergyLibrary;
    public IconLibrary iconLibrary;

    /// <summary>
    /// Filled in the first pass of Load and read by Convert. A name repeated in the JSON keeps only
    /// the last object made, and each entry with that name then fills that same object in the
    /// second pass.
    /// </summary>
    readonly Dictionary<string, CardData> cardByName = new Dictionary<string, CardData>();
    readonly Dictionary<string, ItemData> itemByName = new Dictionary<string, ItemData>();
    readonly Dictionary<string, SpellBase> spellByName = new Dictionary<string, SpellBase>();

    public static string DefaultPath => Path.Combine(AppContext.BaseDirectory, "data", "game.json");

    public static GameData Load(string path = null)
    {
        JsonElement root = JsonDocument.Parse(File.ReadAllText(path ?? DefaultPath)).RootElement;
        GameData data = new GameData();

        // Every asset is made first, so that references between them resolve by name.
        foreach (JsonElement e in root.GetProperty("spells").EnumerateArray())
        {
            // The JSON "type" string is looked up as a type name in the assembly that declares
            // SpellBase, and that type's parameterless constructor makes the spell.
            Type type = typeof(SpellBase).Assembly.GetType(e.GetProperty("type").GetString());
            SpellBase spell = (SpellBase)Activator.CreateInstance(type);
            spell.name = e.GetProperty("name").GetString();
            spell.icon = Blank(spell.name);
            data.spellByName[spell.name] = spell;
        }
        foreach (JsonElement e in root.GetProperty("items").EnumerateArray())
        {
            ItemData item = ScriptableObject.CreateInstance<ItemData>();
            item.name = item.itemName = e.GetProperty("itemName").GetString();
            item.icon = Blank(item.name);
            data.itemByName[item.name] = item;
        }
        foreach (JsonElement e in root.GetProperty("cards").EnumerateArray())
        {
            CardData card = ScriptableObject.CreateInstance<CardData>();
            card.name = card.cardName = e.GetProperty("cardName").GetString();
            card.icon = Blank(card.name);
            data.cardByName[card.name] = card;
        }

        foreach (JsonElement e in root.GetProperty("spells").EnumerateArray())
        {
            data.Fill(data.spellByName[e.GetProperty("name").GetString()], e);
        }
        foreach (JsonElement e in root.GetProperty("items").EnumerateArray())
        {
            data.Fill(data.itemByName[e.GetProperty("itemName").GetString()], e);
        }
        foreach (JsonElement e in root.GetProperty("cards").EnumerateArray())
        {
            data.Fill(data.cardByName[e.GetProperty("cardName").GetString()], e);
        }
        // The arrays are taken from the tables, so they hold one asset per distinct name.
        data.spells = new List<SpellBase>(data.spellByName.Values).ToArray();
        data.items = new List<ItemData>(data.itemByName.Values).ToArray();
        data.cards = new List<CardData>(data.cardByName.Values).ToArray();

        data.synergyLibrary = ScriptableObject.CreateInstance<SynergyLibrary>();
        foreach (JsonElement e in root.GetProperty("teams").EnumerateArray())
        {
            // Each entry fills the boost at the index of its enum value: a team whose value is 2
            // fills teamBoosts[2].
            Team team = Enum.Parse<Team>(e.GetProperty("team").GetString());
            data.Fill(data.synergyLibrary.teamBoosts[(int)team], e);
        }
        foreach (JsonElement e in root.GetProperty("schools").EnumerateArray())
        {
            School school = Enum.Parse<School>(e.GetProperty("school").GetString());
            data.Fill(data.synergyLibrary.schoolBoosts[(int)school], e);
        }

        data.iconLibrary = ScriptableObject.CreateInstance<IconLibrary>();
        data.Fill(data.iconLibrary, root.GetProperty("icons"));
        data.iconLibrary.levelSprites = new[] { Blank("1 star"), Blank("2 stars"), Blank("3 stars") };
        // One blank sprite per enum name, each named after that name.
        data.iconLibrary.teamSprites = Array.ConvertAll(Enum.GetNames(typeof(Team)), Blank);
        data.iconLibrary.schoolSprites = Array.ConvertAll(Enum.GetNames(typeof(School)), Blank);
        return data;
    }

    public static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>Sets each field named in the JSON object from its value.</summary>
    void Fill(object target, JsonElement json)
    {
        // JSON properties with no public field of that name are skipped, and each value is
        // converted to the field's declared type before it is set.
        foreach (JsonProperty p in json.EnumerateObject())
        {
            FieldInfo f = target.GetType().GetField(p.Name);
            if (f != null)
            {
                f.SetValue(target, Convert(p.Value, f.FieldType));
            }
        }
    }

    object Convert(JsonElement v, Type type)
    {
        // Primitives and enums are read directly. Card, item and spell types resolve a name
        // through the tables, so references work only after the first pass of Load.
        if (type == typeof(int)) return v.GetInt32();
        if (type == typeof(float)) return v.GetSingle();
        if (type == typeof(bool)) return v.GetBoolean();
        if (type == typeof(string)) return v.GetString();
        if (type.IsEnum) return Enum.Parse(type, v.GetString());
        if (type == typeof(CardData)) return cardByName[v.GetString()];
        if (type == typeof(ItemData)) return itemByName[v.GetString()];
        // Any subtype of SpellBase counts, so a field typed as a particular spell class also gets
        // the instance from the table rather than a new one.
        if (typeof(SpellBase).IsAssignableFrom(type)) return spellByName[v.GetString()];
        if (type == typeof(Color))
        {
            // The color is read as a number array, and only its first three entries are used.
            float[] c = (float[])Convert(v, typeof(float[]));
            return new Color(c[0], c[1], c[2]);
        }
        // Arrays are tested before IList because an array also implements IList but has no
        // parameterless constructor.
        if (type.IsArray)
        {
            Array array = Array.CreateInstance(type.GetElementType(), v.GetArrayLength());
            int i = 0;
            foreach (JsonElement e in v.EnumerateArray())
            {
                array.SetValue(Convert(e, type.GetElementType()), i++);
            }
            return array;
        }
        // The element type comes from the first generic argument, as for List<T>.
        if (typeof(IList).IsAssignableFrom(type))
        {
            IList list = (IList)Activator.CreateInstance(type);
            foreach (JsonElement e in v.EnumerateArray())
            {
                list.Add(Convert(e, type.GetGenericArguments()[0]));
            }
            return list;
        }
        // Any other type is made with its parameterless constructor and filled from the nested
        // JSON object.
        object value = Activator.CreateInstance(type);
        Fill(value, v);
        return value;
    }
}
