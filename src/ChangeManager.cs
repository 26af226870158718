/*
 * Records edits for undo and redo: addUndo and addRedo wrap an action name, an index and a
 * ScenePart in a new changeUnit and push it onto the shared App.undoBuffer or App.redoBuffer, and
 * clear empties both buffers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Printing;

namespace QuasaNor
{
    class ChangeManager
    {
        public void clear()
        {
          App.undoBuffer.Clear();
          App.redoBuffer.Clear();
        }
        public void addUndo(String action, int index,ScenePart sp)
        {
            changeUnit cu = new changeUnit();
            cu.Action = action;
            cu.Index = index;
            cu.ScenePart = sp;
            App.undoBuffer.Push(cu);
        }

        public void addRedo(String action, int index, ScenePart sp)
        {
            changeUnit cu = new changeUnit();
            cu.Action = action;
            cu.Index = index;
            cu.ScenePart = sp;
            App.redoBuffer.Push(cu);
        }
 
    }
}
