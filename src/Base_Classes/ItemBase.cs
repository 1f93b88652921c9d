using RoR2;
using UnityEngine;
using R2API;

namespace evraRo.Base_Classes
{
    /// <summary>
    /// Shared setup for items: subclasses supply names, texts, tier, tags, model and icon, then
    /// call CreateItemDisplayRules, CreateLang, CreateItem and Hooks from Init.
    /// </summary>
    public abstract class ItemBase
    {
        public abstract string ItemName { get; }
        public abstract string ItemLangTokenName { get; }
        public abstract string ItemPickupDesc { get; }
        public abstract string ItemFullDescription { get; }
        public abstract string ItemLore { get; }
        public abstract ItemTier Tier { get; }
        public abstract ItemTag[] ItemTags { get; }
        public abstract string ItemModelPath { get; }
        public abstract string ItemIconPath { get; }

        public GameObject ItemBodyModelPrefab;

        //Initializer
        public abstract void Init();

        //Hook Initializer
        public abstract void Hooks();

        public abstract ItemDisplayRuleDict CreateItemDisplayRules();

        //Language Creation
        protected void CreateLang()
        {
            // The keys embed ItemLangTokenName, so the token name must be unique.
            LanguageAPI.Add("ITEM_" + ItemLangTokenName + "_NAME", ItemName);
            LanguageAPI.Add("ITEM_" + ItemLangTokenName + "_PICKUP", ItemPickupDesc);
            LanguageAPI.Add("ITEM_" + ItemLangTokenName + "_DESCRIPTION", ItemFullDescription);
            LanguageAPI.Add("ITEM_" + ItemLangTokenName + "_LORE", ItemLore);
        }

        //Item Variables
        public ItemDef itemDef = ScriptableObject.CreateInstance<ItemDef>();

        //Item Creation
        protected void CreateItem()
        {
            itemDef.name = "ITEM_" + ItemLangTokenName;
            itemDef.nameToken = "ITEM_" + ItemLangTokenName + "_NAME";
            itemDef.pickupToken = "ITEM_" + ItemLangTokenName + "_PICKUP";
            itemDef.descriptionToken = "ITEM_" + ItemLangTokenName + "_DESCRIPTION";
            itemDef.loreToken = "ITEM_" + ItemLangTokenName + "_LORE";
            itemDef.tier = Tier;
            itemDef.tags = ItemTags;
            itemDef.pickupModelPrefab = Main.Assets.LoadAsset<GameObject>(ItemModelPath);
            itemDef.pickupIconSprite = Main.Assets.LoadAsset<Sprite>(ItemIconPath);
            // Fields must be set before registering; the paths must exist in Main.Assets.
            ContentAddition.AddItemDef(itemDef);
        }

        /// <summary>
        /// The body's count of this item; 0 for a body with no inventory.
        /// </summary>
        public int GetCount(CharacterBody body)
        {
            if (!body || !body.inventory) { return 0; }
            return body.inventory.GetItemCount(itemDef);
        }
    }
}
