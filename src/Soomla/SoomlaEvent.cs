using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla 
{
	/// <summary>
	/// This is the base class for all events in a Unity game using SOOMLA/GROW.
	/// Every event participant in the communication can implement this and subscribe/publish it.
	/// This is the main event system used in SOOMLA/GROW.
	/// 
	/// Make sure to see examples in the main SOOMLA project.
	/// </summary>
	public class SoomlaEvent
	{
		public readonly object Sender;

		public readonly string Payload;

		/// <summary>
		/// Leaves Sender and Payload null; the sender-only constructor sets Payload to an empty
		/// string.
		/// </summary>
		public SoomlaEvent()
		{
 		}

		public SoomlaEvent(object sender)
			: this(sender, "")
		{
		}

		public SoomlaEvent(object sender, string payload)
		{
			this.Sender = sender;
			this.Payload = payload;
		}
	}


	public class CustomEvent: SoomlaEvent
	{
		private string Name;
		/// <summary>
		/// Holds the caller's dictionary by reference; GetExtra returns that same instance.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> Extra;

		public CustomEvent (string name, System.Collections.Generic.Dictionary<string,string> extra)
			: this(name, extra, null)
		{
		}
		
		public CustomEvent(string name, System.Collections.Generic.Dictionary<string,string> extra, object sender): base(sender)
		{
			this.Name = name;
			this.Extra = extra;
		}

		public string GetName()
		{
			return Name;
		}

		public System.Collections.Generic.Dictionary<string,string> GetExtra()
		{
			return Extra;
		}
	}

	public class RewardGivenEvent : SoomlaEvent
	{
		public readonly Reward Reward;
		
		public RewardGivenEvent(string rewardId)
			: this(rewardId, null)
		{
		}
		
		public RewardGivenEvent(Reward reward)
			: this(reward, null)
		{
		}
		
		/// <summary>
		/// This event takes a UnityEngine.Object sender, while RewardTakenEvent accepts any object.
		/// </summary>
		public RewardGivenEvent(string rewardId, UnityEngine.Object sender)
			: base(sender)
		{
			// The reward is resolved by id once, at construction.
			this.Reward = Soomla.Reward.GetReward(rewardId);
		}
		
		public RewardGivenEvent(Reward reward, UnityEngine.Object sender)
			: base(sender)
		{
			this.Reward = reward;
		}
	}
	
	public class RewardTakenEvent : SoomlaEvent
	{
		public readonly Reward Reward;
		
		public RewardTakenEvent(string rewardId)
			: this(rewardId, null)
		{
		}
		
		public RewardTakenEvent(Reward reward)
			: this(reward, null)
		{
		}
		
		public RewardTakenEvent(string rewardId, object sender)
			: base(sender)
		{
			this.Reward = Soomla.Reward.GetReward(rewardId);
		}
		
		public RewardTakenEvent(Reward reward, object sender)
			: base(sender)
		{
			this.Reward = reward;
		}
	}
}
