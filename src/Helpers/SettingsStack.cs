/*
 * Keeps a fixed-size history of SettingsSet snapshots in a circular array, with undo/redo-style
 * navigation. push stores a clone as the newest snapshot and drops any snapshots ahead of the
 * current position. getPrevious and getNext move the current position one slot and return a clone
 * of the snapshot there, after prevPossible or nextPossible confirm the move. pop removes the
 * newest snapshot and resets the current position to the new top. All index movement goes through
 * incIndex and decIndex, which wrap at the array length, so once the buffer is full the oldest
 * snapshot is overwritten.
 */
using System;

namespace CClouds
{
    [Serializable]
    public class SettingsSet
    {
        public int clusterCount;
        public bool clusterView;

        /// <summary>
        /// A member-wise copy is a full copy here because both fields are value types.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    // -------------
    // The StackClass
    // -------------
    public class SettingsStack
    {
        /// <summary>
        /// Circular buffer; indices wrap at its length, so when it is full each push overwrites the
        /// oldest slot.
        /// </summary>
        private SettingsSet[] fSettingsStack;
        /// <summary>
        /// Number of stored snapshots; incCount caps it at the buffer length and decCount keeps it
        /// from going below zero.
        /// </summary>
        private int fItemCount;
        /// <summary>
        /// Slot of the newest snapshot; -1 until the first push.
        /// </summary>
        private int fMaxStackIndex = -1;
        /// <summary>
        /// Slot the caller is positioned at; getPrevious and getNext move it, and push and pop set
        /// it equal to fMaxStackIndex.
        /// </summary>
        private int fCurrentIndex = -1;

        // Constructor
        public SettingsStack(int stackSize)
        {
            fSettingsStack = new SettingsSet[stackSize];
        }

        // Methods
        public void clear ()
        {
            for (int n = 0; n < fSettingsStack.Length; n++)
            {
                if (fSettingsStack[n] != null)
                {
                    fSettingsStack[n] = null;
                }
            }
            fMaxStackIndex = -1;
            fCurrentIndex = -1;
            fItemCount = 0;
        }

        public void push(SettingsSet entry)
        {
            if (entry == null)
            {
                return;
            }

            // Pushing while positioned behind the newest snapshot steps the top back to the
            // current slot, so the snapshots ahead of it stop counting and are lost.
            if (fMaxStackIndex != fCurrentIndex)
            {
                while (fMaxStackIndex != fCurrentIndex)
                {
                    decIndex(ref fMaxStackIndex);
                    decCount(ref fItemCount);
                }
            }

            // Example with length 3: four pushes land in slots 0, 1, 2 and then 0 again, with
            // fItemCount held at 3.
            incIndex(ref fMaxStackIndex);
            incIndex(ref fCurrentIndex);
            incCount(ref fItemCount);

            if (fSettingsStack[fMaxStackIndex] != null)
            {
                fSettingsStack[fMaxStackIndex] = null;
            }

            // A clone is stored so later changes to the caller's object do not alter the history.
            fSettingsStack[fMaxStackIndex] = entry.Clone() as SettingsSet;
        }

        public bool getPrevious(out SettingsSet entry)
        {
            entry = null;
            if (prevPossible() == false)
            {
                return false;
            }

            int tmpIndex = fCurrentIndex;
            decIndex(ref tmpIndex);

            entry = fSettingsStack[tmpIndex].Clone() as SettingsSet;
            fCurrentIndex = tmpIndex;
            return true;
        }

        /// <summary>
        /// Example with length 3 after two pushes (max 1, current 1, count 2): the candidate slot 0
        /// is one step behind max and 1 &lt; 2, so this returns true; from current 0 the candidate
        /// wraps to 2, two steps behind max, and 2 &gt;= 2 returns false.
        /// </summary>
        public bool prevPossible()
        {
            if (fCurrentIndex == -1)
            {
                return false;
            }

            // Check if item is in range
            int tmpIndex = fCurrentIndex;
            decIndex(ref tmpIndex);

            // Check start pointer boundaries
            if (tmpIndex == fMaxStackIndex)
            {
                return false;
            }

            // Check item count boundaries
            int sum = 0;
            // Counts the steps from the candidate slot forward to the top; this distance must stay
            // below fItemCount for the slot to be inside the stored range.
            int n = tmpIndex;
            do
            {
                incIndex(ref n);
                sum++;
            } while (fMaxStackIndex != n);

            if (sum >= fItemCount)
            {
                return false;
            }

            if (fSettingsStack[tmpIndex] == null)
            {
                return false;
            }

            return true;
        }

        public bool getNext(out SettingsSet entry)
        {
            entry = null;
            if (nextPossible() == false)
            {
                return false;
            }

            int tmpIndex = fCurrentIndex;
            incIndex(ref tmpIndex);

            entry = fSettingsStack[tmpIndex].Clone() as SettingsSet;
            fCurrentIndex = tmpIndex;
            return true;
        }

        /// <summary>
        /// Moving forward is allowed whenever the current slot is behind the top; push discards
        /// anything ahead, so those slots are only reachable after getPrevious.
        /// </summary>
        public bool nextPossible()
        {
            if (fCurrentIndex == -1)
            {
                return false;
            }

            // Check forward pointer boundaries
            if (fCurrentIndex == fMaxStackIndex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a clone of the newest snapshot and steps the top back; any position set by
        /// getPrevious is dropped because current is reset to the new top.
        /// </summary>
        public bool pop(out SettingsSet entry)
        {
            entry = null;

            if (fItemCount == 0)
            {
                return false;
            }

            if (fSettingsStack[fMaxStackIndex] == null)
            {
                return false;
            }

            entry = fSettingsStack[fMaxStackIndex].Clone() as SettingsSet;

            decIndex(ref fMaxStackIndex);
            decCount(ref fItemCount);

            fCurrentIndex = fMaxStackIndex;

            return true;
        }

        /// <summary>
        /// Wraps past the last slot back to 0.
        /// </summary>
        private void incIndex(ref int index)
        {
            index++;
            if (index > (fSettingsStack.Length - 1))
            {
                index = 0;
            }
        }

        /// <summary>
        /// Wraps below 0 to the last slot.
        /// </summary>
        private void decIndex(ref int index)
        {
            index--;
            if (index < 0)
            {
                index = fSettingsStack.Length - 1;
            }
        }

        /// <summary>
        /// Caps at the buffer length, because wrapped pushes overwrite slots instead of adding to
        /// them.
        /// </summary>
        private void incCount(ref int count)
        {
            count++;
            if (count > fSettingsStack.Length)
            {
                count = fSettingsStack.Length;
            }
        }

        private void decCount(ref int count)
        {
            count--;
            if (count < 0)
            {
                count = 0;
            }
        }

        // Properties
        public bool IsEmpty
        {
            get
            {
                if (fItemCount == 0)
                {
                    return true;
                }
                return false;
            }
        }


        // Debug Tools
        public int getMaxStackIndex()
        { return fMaxStackIndex; }

        public int getCurrentIndex()
        { return fCurrentIndex; }

        public int getAddCount()
        { return fItemCount; }

    } // End class StackClass

}
