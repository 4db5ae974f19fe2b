/*
 * Click handler asking the IAPManager singleton to restore earlier purchases.
 */
using UnityEngine;

public class RestoreInAppButton : MonoBehaviour
{
    public void Click()
    {
        IAPManager.Instance.RestorePurchases();
    }
}
