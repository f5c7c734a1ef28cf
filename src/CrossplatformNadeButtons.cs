/*
 * Singleton UI hook that sets fireNade on the weapon manager's selected weapon.
 */
using DalvoMex.Utilities.Unity.Singleton;

public class CrossplatformNadeButtons : Singleton<CrossplatformNadeButtons>
{
    public void Throw()
    {
        AmmoDisplay.instance.weaponManager.SelectedWeapon.fireNade = true;
    }
}
