// Stand-in for the Soomla core rewards (not the real library): rewards registered by id, and a
// reward that gives a virtual item through StoreInventory.
using System.Collections.Generic;
using Soomla.Store;

namespace Soomla
{
    public abstract class Reward
    {
        // Every created reward, by id; a newer reward with the same id replaces the older one.
        private static readonly Dictionary<string, Reward> registry = new Dictionary<string, Reward>();

        public string ID { get; }
        public string Name { get; }

        protected Reward(string id, string name)
        {
            ID = id;
            Name = name;
            registry[id] = this;
        }

        public static Reward GetReward(string id)
        {
            Reward reward = null;
            if (id != null)
            {
                registry.TryGetValue(id, out reward);
            }
            return reward;
        }

        public abstract void Give();
    }

    public class VirtualItemReward : Reward
    {
        public string AssociatedItemId { get; }
        public int Amount { get; }

        public VirtualItemReward(string rewardId, string name, string associatedItemId, int amount)
            : base(rewardId, name)
        {
            AssociatedItemId = associatedItemId;
            Amount = amount;
        }

        public override void Give()
        {
            StoreInventory.GiveItem(AssociatedItemId, Amount);
        }
    }
}
