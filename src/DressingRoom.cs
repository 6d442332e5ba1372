/*
 * Computes attack, block and speed figures from what a character carries and previews how they
 * would change after putting on another item. Previews work on a new HumanCharacter that copies
 * the main character's maximum stats and receives a Clone of each carried object, and their
 * results land in the New* fields. The Current* properties instead recompute from the real main
 * character on every read. All equipping goes through ClothObject, which picks a slot by item
 * type, removes what conflicts and then carries the item.
 */
using DZ_RPG_Engine;
using Game.Framework.Systems;
using PeldaTia;
using PeldaTia.Framework.Data.Models.Items;
using TPC_Controller;
using UnityEngine;

public class DressingRoom
{
    /// <summary>
    /// Set only by DressNewItem from the character it dressed; they stay 0 until the first call.
    /// </summary>
    private float newStrength;
    private float newArmorPower;
    private float newSpeed;

    public float NewStrength => newStrength;
    public float NewArmorPower => newArmorPower;
    public float NewSpeed => newSpeed;

    public float CurrentStrength => GetAttackPower(GameData.GetGameData().MainCharacter);
    public float CurrentArmorPower => GetBlockPower(GameData.GetGameData().MainCharacter);
    public float CurrentSpeed => GetSpeed(GameData.GetGameData().MainCharacter);


    /// <summary>
    /// Previews the last catalogue entry as a freshly generated object on a copy of the main
    /// character; it needs AllItems to be non-empty.
    /// </summary>
    public void SetNew()
    {
        var rpgObject =
            ItemManagerAsset.GenerateRpgObject(
                ItemManagerAsset.Instance.AllItems[ItemManagerAsset.Instance.AllItems.Length - 1]);
        DressNewItemToMainCharacter(rpgObject);
    }

    /// <summary>
    /// Unlike the preview path, this equips the real main character and records its resulting stats
    /// as the New* values.
    /// </summary>
    public void ClothNewItemToMainCharacter(RPGGameObject rpgObject)
    {
        DressNewItem(rpgObject, GameData.GetGameData().MainCharacter);
    }
    
    public void DressNewItemToMainCharacter(RPGGameObject rpgObject)
    {
        var clone = new HumanCharacter(Vector3.zero, default(Quaternion), 3, 10f, 80f);
        clone.MaxEndurence = GameData.GetGameData().MainCharacter.MaxEndurence;
        clone.MaxHealth = GameData.GetGameData().MainCharacter.MaxHealth;
        clone.MaxSterngth = GameData.GetGameData().MainCharacter.MaxSterngth;
        
        // Equipment is rebuilt through ClothObject, so slot conflicts on the copy are resolved the
        // same way as normal equipping.
        foreach (var objectcl in GameData.GetGameData().MainCharacter.ClosedOnHuman.AllCarringObjects)
        {
            ClothObject(objectcl.CarredRPGGameObject.Clone(), clone);
        }
        DressNewItem(rpgObject, clone);
    }

    /// <summary>
    /// Builds the same equipped copy as the preview path but marks it player-controlled and returns
    /// it instead of computing stats.
    /// </summary>
    public static HumanCharacter GetCopyMainCharacter()
    {
        var clone = new HumanCharacter(Vector3.zero, default(Quaternion), 3, 10f, 80f);
        clone.MaxEndurence = GameData.GetGameData().MainCharacter.MaxEndurence;
        clone.MaxHealth = GameData.GetGameData().MainCharacter.MaxHealth;
        clone.MaxSterngth = GameData.GetGameData().MainCharacter.MaxSterngth;
        
        foreach (var objectcl in GameData.GetGameData().MainCharacter.ClosedOnHuman.AllCarringObjects)
        {
            ClothObject(objectcl.CarredRPGGameObject.Clone(), clone);
        }

        clone.ControlledByPlayer = true;
        return clone;
    }

    /// <summary>
    /// Stats are read after equipping, so they reflect items removed or auto-equipped by
    /// ClothObject.
    /// </summary>
    public void DressNewItem(RPGGameObject rpgObject, HumanCharacter humanCharacter)
    {
        ClothObject(rpgObject, humanCharacter);
        newStrength = GetAttackPower(humanCharacter);
        newArmorPower = GetBlockPower(humanCharacter);
        newSpeed = GetSpeed(humanCharacter);
    }

    /// <summary>
    /// Objects that are neither Weapon nor ClothArmor are not equipped, but the empty-hands check
    /// below still runs.
    /// </summary>
    public static void ClothObject(RPGGameObject rpgObject, HumanCharacter humanCharacter)
    {
        if (rpgObject is Weapon)
        { 
            ClothObject(rpgObject as Weapon, humanCharacter);
        }
        else if (rpgObject is ClothArmor)
        { 
            ClothObject(rpgObject as ClothArmor, humanCharacter);
        }

        // With both hand slots empty, every purchased one-handed weapon is equipped in turn; each
        // replaces the previous one in the right hand, so the last one in the list stays. Once the
        // right hand is filled, the nested call skips this check.
        if (HasObjectIn(CarringType.BodyRight, humanCharacter) == null &&
            HasObjectIn(CarringType.BodyLeft, humanCharacter)== null)
        {
            foreach (var item in GameData.GetGameData().GetPurchasedItems())
            {
                if (item is Weapon && (item as Weapon).Weapon_Type == WeaponType.OneHanded)
                {
                    ClothObject(item, humanCharacter);
                }
            }
        }
    }


    private static RPGGameObject HasObjectIn(CarringType type, HumanCharacter humanCharacter)
    {
        foreach (var item in humanCharacter.ClosedOnHuman.AllCarringObjects)
        {
            if (item.UsedClosingType == type)
            {
                return item.CarredRPGGameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Slot by weapon type: two-handed goes to BodyLeft, shields to BodyBack, every other type to
    /// BodyRight.
    /// </summary>
    private static bool ClothObject(Weapon weapon, HumanCharacter humanCharacter)
    {
        var usedHand = CarringType.BodyRight;

        if (weapon.Weapon_Type == WeaponType.TwoHanded)
        {
            usedHand = CarringType.BodyLeft;
        }

        if (weapon.Weapon_Type == WeaponType.Shield)
        {
            usedHand = CarringType.BodyBack;
        }

        var someBreaked = false;

        // Conflicts are cleared one at a time: the target slot and BodyLeft are always freed, and
        // a two-handed weapon also frees BodyBack and BodyRight. The scan restarts after each
        // Breake because the walked collection has changed, and ends after a pass that removes
        // nothing. Example: a two-handed weapon with a sword in BodyRight and a shield in BodyBack
        // takes two removing passes and one clean pass.
        while (!someBreaked)
        {
            someBreaked = true;
            foreach (var item in humanCharacter.ClosedOnHuman.AllCarringObjects)
            {
                if (item.UsedClosingType == usedHand)
                {
                    humanCharacter.ClosedOnHuman.Breake(item.CarredRPGGameObject);
                    someBreaked = false;
                    break;
                }

                if (item.UsedClosingType == CarringType.BodyLeft)
                {
                    humanCharacter.ClosedOnHuman.Breake(item.CarredRPGGameObject);
                    someBreaked = false;
                    break;
                }

                if (usedHand == CarringType.BodyLeft)
                {
                    if (item.UsedClosingType == CarringType.BodyBack)
                    {
                        humanCharacter.ClosedOnHuman.Breake(item.CarredRPGGameObject);
                        someBreaked = false;
                        break;
                    }

                    if (item.UsedClosingType == CarringType.BodyRight)
                    {
                        humanCharacter.ClosedOnHuman.Breake(item.CarredRPGGameObject);
                        someBreaked = false;
                        break;
                    }
                }
            }
        }

        humanCharacter.ClosedOnHuman.TryCarryObject(usedHand, weapon);

        return  true;
    }


    /// <summary>
    /// Only one armor is worn: if BodyArmor already holds this object (compared with ==) nothing
    /// changes; otherwise the worn armor is removed, scanning stops at once and the new armor is
    /// carried.
    /// </summary>
    private static bool ClothObject(ClothArmor cloth, HumanCharacter humanCharacter)
    {
        foreach (var item in humanCharacter.ClosedOnHuman.AllCarringObjects)
        {
            if (item.UsedClosingType == CarringType.BodyArmor)
            {
                if (item.CarredRPGGameObject as ClothArmor == cloth)
                {
                    return true;
                }
                else
                {
                    humanCharacter.ClosedOnHuman.Breake(item.CarredRPGGameObject);
                    break;
                }
            }
        }

        humanCharacter.ClosedOnHuman.TryCarryObject(CarringType.BodyArmor, cloth);

        return true;
    }
    
    /// <summary>
    /// Takes the strongest carried weapon by WeaponAttackPower, or 0 with none, times a multiplier
    /// from strength. Strength comes from the game's main character, not the argument, so a preview
    /// copy uses the real character's value.
    /// </summary>
    private static float GetAttackPower(HumanCharacter humanCharacter)
    {
        float maxPower = 0;

        foreach (var item in humanCharacter.ClosedOnHuman.AllCarringObjects)
        {
            if (item.CarredRPGGameObject is Weapon weapon)
            {
                var power = MathFunctions.WeaponAttackPower(weapon.Length, weapon.Mass);
                if (power > maxPower)
                {
                    maxPower = power;
                }
            }
        }
        
        float power2 = GameData.GetGameData().MainCharacter.MaxSterngth;
        
        // Boosters chain: each takes the previous booster's output as its input.
        foreach (BoosterProperty boosterProperty in PlayerDataManager.GetBoosterProperty(BoosterType.Damage))
        {
            power2 = boosterProperty.BoosterProfile.BoosterModel.GetBoostValue(power2);
        }
        
        return maxPower * MathFunctions.AttackPowerMultiplier(power2);
    }
    
    /// <summary>
    /// A shield counts its mass and any other weapon a flat 1.5, the larger wins, and armor power
    /// is added. Example: a shield of mass 4 beside a sword gives 4, plus armor 10 makes 14. With
    /// several ClothArmor objects, the last one found sets armor.
    /// </summary>
    private static float GetBlockPower(HumanCharacter humanCharacter)
    {
        float maxPower = 0;
        float armor = 0;

        foreach (var item in humanCharacter.ClosedOnHuman.AllCarringObjects)
        {
            if (item.CarredRPGGameObject is Weapon weapon)
            {
                float power;
                if (weapon.Weapon_Type == WeaponType.Shield)
                {
                    power = weapon.Mass;
                }
                else
                {
                    power = 1.5f;
                }

                if (power > maxPower)
                {
                    maxPower = power;
                }
            }

            if (item.CarredRPGGameObject is ClothArmor clothArmor)
            {
                armor = clothArmor.ArmorPower;
            }
        }

        // Only the armor value is boosted; the weapon part is added unboosted.
        foreach (BoosterProperty boosterProperty in PlayerDataManager.GetBoosterProperty(BoosterType.Deffence))
        {
            armor = boosterProperty.BoosterProfile.BoosterModel.GetBoostValue(armor);
        }

        return maxPower + armor;
    }

    /// <summary>
    /// Uses the attack duration of the last carried weapon with positive length, or 0 with none. It
    /// is divided by a speed multiplier from this character's strength and clamped, and
    /// MinAttackDuration divided by that result gives the speed, so shorter durations give higher
    /// speed.
    /// </summary>
    private static float GetSpeed(HumanCharacter humanCharacter)
    {
        float maxPower = 0;

        foreach (var item in humanCharacter.ClosedOnHuman.AllCarringObjects)
        {
            if (item.CarredRPGGameObject is Weapon weapon)
            {
                var duration = MathFunctions.WeaponAttackDuration(weapon.Mass);
                if (weapon.Length > 0)
                {
                    maxPower = duration;
                }
            }
        }

        return MathFunctions.MinAttackDuration /
               MathFunctions.WeaponAttackDurationClamper(maxPower /
                                                          MathFunctions.AttackSpeedMultiplier(humanCharacter
                                                              .MaxSterngth));
    }
}
