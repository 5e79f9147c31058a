/*
 * Keeps a bounded history of ParticleSet snapshots in a fixed-size ring buffer that can be walked
 * back and forward. The newest slot, a cursor and a count capped at capacity decide which slots
 * are live. Pushing while the cursor is behind the top drops the later entries first. Every entry
 * is stored and returned through ParticleSet.Clone.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace CClouds
{
	public class ParticleStack
    {
        #region Attributes
		private ParticleSet[] fParticleStack;
		private int fItemCount;
		private int fMaxStackIndex = -1;
		private int fCurrentIndex = -1;
		#endregion

		#region Constructor
		public ParticleStack(int stackSize)
		{
			fParticleStack = new ParticleSet[stackSize];
		}
		#endregion

		#region Public Methodes
		public void clear()
		{
			for (int loop = 0; loop < fParticleStack.Length; loop++)
			{
				if (fParticleStack[loop] != null)
				{
					// Clears each set's particles before dropping the set itself.
					fParticleStack[loop].particles = null;
					fParticleStack[loop] = null;
				}
			}
			fMaxStackIndex = -1;
			fCurrentIndex = -1;
			fItemCount = 0;
		}

		public void push(ParticleSet entry)
		{
			// Walks the top back to the cursor, dropping entries a caller had stepped back over.
			if (fMaxStackIndex != fCurrentIndex)
			{
				while (fMaxStackIndex != fCurrentIndex)
				{
					decIndex(ref fMaxStackIndex);
					decCount(ref fItemCount);
				}
			}

			incIndex(ref fMaxStackIndex);
			incIndex(ref fCurrentIndex);
			// The count stops at capacity; further pushes overwrite the oldest slot.
			incCount(ref fItemCount);

			if (fParticleStack[fMaxStackIndex] != null)
			{
				fParticleStack[fMaxStackIndex].particles = null;
				fParticleStack[fMaxStackIndex] = null;
			}
			// entry is not checked for null here, so a null entry throws at this call.
			fParticleStack[fMaxStackIndex] = entry.Clone() as ParticleSet;
		}

		public bool getPrevious(out ParticleSet entry)
		{
			entry = null;

			if (!prevPossible()) return false;

			int index = fCurrentIndex;
			decIndex(ref index);

			entry = fParticleStack[index].Clone() as ParticleSet;

			fCurrentIndex = index;

			return true;
		}

		public bool prevPossible()
		{
			if (fCurrentIndex == -1) return false;

			int index = fCurrentIndex;

			decIndex(ref index);

			// Landing on the top after stepping back means the ring holds no older slot.
			if (index == fMaxStackIndex) return false;

			int count = 0;
			int argIndex = index;
			do
			{
				incIndex(ref argIndex);
				count++;
			} while (fMaxStackIndex != argIndex);

			// With capacity 4 and three pushes filling slots 0 to 2, cursor 0 steps back to slot 3
			// at distance 3 from the top, which is not below count 3, so it is refused.
			if (count >= fItemCount) return false;

			if (fParticleStack[index] == null)
				return false;

			return true;
		}

		public bool getNext(out ParticleSet entry)
		{
			entry = null;

			if (!nextPossible()) return false;

			int index = fCurrentIndex;
			incIndex(ref index);

			entry = fParticleStack[index].Clone() as ParticleSet;

			fCurrentIndex = index;

			return true;
		}

		public bool nextPossible()
		{
			if (fCurrentIndex == -1) return false;

			// Forward moves depend only on the cursor trailing the top.
			if (fCurrentIndex == fMaxStackIndex) return false;

			return true;
		}

		public bool pop(out ParticleSet entry)
		{
			entry = null;

			if (fItemCount == 0) return false;

			if (fParticleStack[fMaxStackIndex] == null)
				return false;

			entry = fParticleStack[fMaxStackIndex].Clone() as ParticleSet;
			decIndex(ref fMaxStackIndex);
			decCount(ref fItemCount);
			// After a pop the cursor always rests on the new newest entry.
			fCurrentIndex = fMaxStackIndex;
			return true;
		}
		#endregion

		#region Private Methodes
		private void incIndex(ref int index)
		{
			index = index + 1;
			if (index > (fParticleStack.Length - 1))
				index = 0;
		}

		private void decIndex(ref int index)
		{
			index = index - 1;
			if (index < 0)
				index = fParticleStack.Length - 1;
		}

		private void incCount(ref int count)
		{
			count = count + 1;
			if (count > fParticleStack.Length)
				count = fParticleStack.Length;
		}

		private void decCount(ref int count)
		{
			count = count - 1;
			if (count < 0)
				count = 0;
		}
		#endregion

		#region Access Methodes
		public bool IsEmpty
		{
			get
			{
				if (fItemCount == 0) return true;
				return false;
			}
		}

		public int getMaxStackIndex()
		{
			return fMaxStackIndex;
		}

		public int getCurrentIndex()
		{
			return fCurrentIndex;
		}

		public int getAddCount()
		{
			return fItemCount;
		}
		#endregion
	}
}
