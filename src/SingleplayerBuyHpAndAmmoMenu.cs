/*
 * Runs the single-player shop menu. Start takes the menu from SinglePlayerGameManager and writes
 * the prices into text objects at fixed child paths. ShowMenu and HideMenu open and close the
 * menu, turning off firing while it is open and turning it back on when it closes. Each Buy method
 * checks upgradePoints against the cost, applies the purchase, deducts the cost, plays m_buySound
 * and shows a popup. Update closes the menu on Tab unless the game is over.
 */
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class SingleplayerBuyHpAndAmmoMenu : Singleton<SingleplayerBuyHpAndAmmoMenu>
{
    public GameObject buyMenu;

    private GameObject ammoPriceText;
    private GameObject healthPriceText;

    public int m_costOfHp;
    public int m_costOfAmmo;
    public int m_costOfNades;
    public int maxNades = 6;

    public AudioClip m_buySound;

    public void Start()
    {
        buyMenu = Singleton<SinglePlayerGameManager>.Instance.buyMenu;
        // Child paths are fixed by index, so reordering the menu's hierarchy changes which objects
        // receive the prices.
        healthPriceText = buyMenu.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject;
        ammoPriceText = buyMenu.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject;

        ammoPriceText.GetComponent<Text>().text = "$" + m_costOfAmmo;
        healthPriceText.GetComponent<Text>().text = "$" + m_costOfHp;
    }

    public void ShowMenu()
    {
        buyMenu.SetActive(true);
        var weaponManager = AmmoDisplay.instance.weaponManager;
        weaponManager.SelectedWeapon.canFire = false;
    }

    public void HideMenu()
    {
        // Any exception ends the block silently. Firing is restored before the menu is
        // deactivated, so a failure in the first lines leaves the menu showing.
        try
        {
            var weaponManager = AmmoDisplay.instance.weaponManager;
            weaponManager.SelectedWeapon.canFire = true;
            buyMenu.SetActive(false);
            GameResources.instance.CursorLocked = true;
        } catch  {  }
    }

    public void BuyHp()
    {
        var player = AmmoDisplay.instance.transform.root.GetComponent<SinglePlayerDamage>();

        // A purchase is refused only if it would leave less than -0.1. With 50 points a cost of 50
        // is allowed, since the result is 0, but a cost of 51 is refused.
        if(Singleton<SinglePlayerGameManager>.Instance.upgradePoints - m_costOfHp < -0.1)
        {
            Feedback.ShowPopup("You need $" + m_costOfHp + " to buy full hp.", 3);
        }
        else if(player.hp != 100)
        {
            Feedback.ShowPopup("You have brought full hp for $" + m_costOfHp, 2);
            player.hp = 100;
            Singleton<SinglePlayerGameManager>.Instance.upgradePoints -= m_costOfHp;

            Audio.instance.PlaySound(m_buySound, 1, transform.position);
        }
        else
        {
            Feedback.ShowPopup("You already have full hp", 2);
        }
    }

    public void BuyAmmo()
    {
        var weaponManager = AmmoDisplay.instance.weaponManager;

        if (Singleton<SinglePlayerGameManager>.Instance.upgradePoints - m_costOfAmmo < -0.1)
        {
            Feedback.ShowPopup("You need $" + m_costOfAmmo + " to buy full ammo.", 3);
        }
        else 
        {
            bool doesntNeedAmmo = true;

            // Any one weapon short of ammo makes the purchase go through. A grenade launcher
            // counts only if it is named "Grenade", and other gun types are ignored.
            foreach (var weapon in weaponManager.allWeapons)
            {
                switch (weapon.GunType)
                {
                    case WeaponScript.gunType.MACHINE_GUN:
                        if (weapon.machineGun.clips != weapon.machineGun.machineGunDefaultClips || weapon.machineGun.bulletsLeft != weapon.machineGun.bulletsPerClip)
                        {
                            doesntNeedAmmo = false;
                        }
                        break;
                    case WeaponScript.gunType.SHOTGUN:
                        if (weapon.ShotGun.clips != weapon.defaultShotgunClips || weapon.ShotGun.bulletsLeft != weapon.ShotGun.bulletsPerClip)
                        {
                            doesntNeedAmmo = false;
                        }
                        break;
                    case WeaponScript.gunType.GRENADE_LAUNCHER:
                        if (weapon.name == "Grenade" && weapon.grenadeLauncher.ammoCount != weapon.grenadeLauncherDefaultAmmo)
                        {
                            doesntNeedAmmo = false;
                        }
                        break;
                }
            }

            if (!doesntNeedAmmo)
            {
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                Feedback.ShowPopup("You have brought full ammo for $" + m_costOfAmmo, 2);
                // One payment refills every weapon in allWeapons.
                foreach (var weapon in weaponManager.allWeapons)
                {
                    weapon.RefillAmmo();
                }
                Singleton<SinglePlayerGameManager>.Instance.upgradePoints -= m_costOfAmmo;
            } else
            {
                Feedback.ShowPopup("Ammo full!", 2);
            }
        }
    }

    public void BuyNades()
    {
        var weaponManager = AmmoDisplay.instance.weaponManager;

        if (Singleton<SinglePlayerGameManager>.Instance.upgradePoints - m_costOfNades < -0.1)
        {
            Feedback.ShowPopup("You need $" + m_costOfNades + " to buy " + maxNades + " nades.", 3);
        }
        else
        {
            // The grenade launcher is taken as allWeapons[1]. The purchase is refused only if ammo
            // equals maxNades and firedNadeOnce is true. With maxNades 6, ammo 6 and firedNadeOnce
            // false, it still charges.
            if (weaponManager.allWeapons[1].grenadeLauncher.ammoCount == maxNades && weaponManager.allWeapons[1].firedNadeOnce == true)
            {
                Feedback.ShowPopup("You already have " + maxNades + " nades!", 2);
            }
            else
            {
                Audio.instance.PlaySound(m_buySound, 1, transform.position);
                Feedback.ShowPopup("You brought " + maxNades + " nades for $" + m_costOfNades, 2);
                weaponManager.allWeapons[1].grenadeLauncher.ammoCount = maxNades;
                weaponManager.allWeapons[1].firedNadeOnce = true;
                Singleton<SinglePlayerGameManager>.Instance.upgradePoints -= m_costOfNades;
                // Updates the grenade button's label to the new count.
                CrossplatformNadeButtons.Instance.GetComponentInChildren<Text>().text = maxNades.ToString();
            }
        }
    }

    public void Update()
    {
        if (CFInput.GetKeyDown(KeyCode.Tab) && !Singleton<SinglePlayerGameManager>.Instance.gameOver)
        {
            HideMenu();
        }
    }
}
