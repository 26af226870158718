/*
 * Plain record of one script edit: an action string, a position index and the ScenePart involved,
 * with no checks on any value.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace QuasaNor
{
    class changeUnit
    {
        private string action;
        public string Action
        {
            get { return action; }
            set { action = value; }
        }
        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        private ScenePart sp;
        public ScenePart ScenePart
        {
            get { return sp; }
            set { sp = value; }
        }

    }
}
