// Stand-in for the Soomla store SDK (not the real library): the virtual items of the catalog.
// Balances live in StoreInventory; giving and taking on an item goes through it.
namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        public string Name { get; }
        public string Description { get; }
        public string ItemId { get; }

        // src reads both ItemId and ID: the same string.
        public string ID
        {
            get { return ItemId; }
        }

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public virtual void Give(int amount)
        {
            StoreInventory.ChangeBalance(this, amount);
        }

        public virtual void Take(int amount)
        {
            StoreInventory.ChangeBalance(this, -(long)amount);
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType { get; }

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
            purchaseType.AssociatedItem = this;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // A pack has no balance of its own: giving or taking it moves its good, amount per pack.
    public class SingleUsePackVG : VirtualGood
    {
        internal readonly string GoodItemId;
        internal readonly int GoodAmount;

        public SingleUsePackVG(string goodItemId, int amount, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            GoodItemId = goodItemId;
            GoodAmount = amount;
        }

        public override void Give(int amount)
        {
            StoreInventory.ChangeBalance(StoreInfo.GetItem(GoodItemId), (long)GoodAmount * amount);
        }

        public override void Take(int amount)
        {
            StoreInventory.ChangeBalance(StoreInfo.GetItem(GoodItemId), -(long)GoodAmount * amount);
        }
    }

    // Owned once: StoreInventory caps its balance at 1.
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Only named as a type in event handler signatures; nothing in the game creates one.
    public abstract class EquippableVG : LifetimeVG
    {
        protected EquippableVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Only named as a type in event handler signatures; nothing in the game creates one.
    public abstract class UpgradeVG : VirtualGood
    {
        protected UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Like SingleUsePackVG, but for a currency.
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        internal readonly int CurrencyAmount;
        internal readonly string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        public override void Give(int amount)
        {
            StoreInventory.ChangeBalance(StoreInfo.GetItem(CurrencyItemId), (long)CurrencyAmount * amount);
        }

        public override void Take(int amount)
        {
            StoreInventory.ChangeBalance(StoreInfo.GetItem(CurrencyItemId), -(long)CurrencyAmount * amount);
        }
    }

    public class VirtualCategory
    {
    }
}
