// Stand-in for the app store's billing (IAPManager, IAPController): there is no store here, so it
// answers unpaid and restores nothing; each restore request is kept for tests.
using UnityEngine;

public class IAPController
{
    public delegate void BuyCallback(string receipt, bool succeeded);
}

public class IAPManager
{
    public static readonly IAPManager Instance = new IAPManager();
    public int RestoreRequests { get; internal set; }

    public void RestorePurchases()
    {
        RestoreRequests++;
        Debug.Log("IAPManager: no store here, nothing restored");
    }
}
