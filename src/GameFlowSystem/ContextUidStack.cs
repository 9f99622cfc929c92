/*
 * Navigation history of context uids, most recent on top; the getters return 0 for an absent
 * entry, matching the reserved uid.
 */
using System;
using System.Collections.Generic;

namespace GameFlowSystem
{
	internal class ContextUidStack
	{
		private Stack<uint> mStack = new Stack<uint>();

		public void Push(uint aContextUid)
		{
			mStack.Push(aContextUid);
		}

		public void PopByContextUid(uint aContextUid)
		{
			// Pops down to the nearest occurrence of the uid, which stays on top; for [A,B,C] with
			// C on top, asking for A removes C and B, and an absent uid empties the stack and
			// throws.
			while (mStack.Count > 0 && mStack.Peek() != aContextUid)
			{
				mStack.Pop();
			}

			if (mStack.Count == 0)
			{
				throw new InvalidOperationException("Could not find context uid.");
			}
		}

		public void PopByContextCount(uint aCount)
		{
			if (aCount > mStack.Count)
			{
				throw new ArgumentOutOfRangeException("aCount",
					"Argument is greater than the number of context uids on the stack.");
			}

			for (; mStack.Count > 0 && aCount > 0; --aCount)
			{
				mStack.Pop();
			}
		}

		public void Clear()
		{
			mStack.Clear();
		}

		public uint[] GetContextUidVector()
		{
			return mStack.ToArray();
		}

		public uint GetLastContextUid()
		{
			return mStack.Count > 0 ? mStack.Peek() : 0;
		}

		public uint GetNextToLastContextUid()
		{
			// ToArray lists the top first, so index 1 is the entry just under the top.
			uint[] vector = mStack.ToArray();
			return mStack.Count > 1 ? vector[1] : 0;
		}
	}
}
