/*
 * Data for one in-app product: its id, display price, type and a BuyCallback taking a receipt and
 * success flag.
 */
using UnityEngine;

public class IAPItem
{
    public enum IAPItemType
    {
        Consumable,
        Durable
    }

    public IAPItem(string id) : this(id, IAPItemType.Consumable)
    {

    }

    public IAPItem(string id, IAPItemType type)
    {
        IapItemType = type;
        Id = id;
        // A no-op default, so Callback is not null unless set so later.
        Callback = (receipt, succeeded) => { };
    }

    public string Id { get; set; }
    public string FormattedPrice { get; set; }
    public IAPController.BuyCallback Callback { get; set; }
    public IAPItemType IapItemType { get; set; }

}
