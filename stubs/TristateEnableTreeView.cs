// Stand-in for the tri-state tree of the maker's utility library (ZENBELIO.Utilities): a tree
// view with check boxes whose parents show whether all, none or some of their children are checked.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENBELIO.Utilities
{
    public enum Tristate
    {
        False,
        True,
        Indeterminate
    }

    /// <summary>
    /// Checking or unchecking a node checks or unchecks all its children; nothing propagates while
    /// <see cref="Initializing"/> is true.
    /// </summary>
    public class TristateEnableTreeView : TreeView
    {
        private bool m_initializing;

        /// <summary>
        /// True while a change made by <see cref="TristateEnableTreeNode.UpdateState"/> is applied,
        /// so that it does not run back down to the children.
        /// </summary>
        internal bool m_updatingState;

        public bool Initializing
        {
            get { return m_initializing; }
            set { m_initializing = value; }
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (m_initializing || m_updatingState)
                return;

            TristateEnableTreeNode node = (TristateEnableTreeNode)e.Node;
            node.TristateChecked = e.Node.Checked ? Tristate.True : Tristate.False;
            foreach (TreeNode child in e.Node.Nodes)
            {
                // A child already in that state still gets its AfterCheck, so the change runs on
                // down to its own children.
                if (child.Checked != e.Node.Checked)
                    child.Checked = e.Node.Checked;
                else
                    OnAfterCheck(new TreeViewEventArgs(child, e.Action));
            }
            node.UpdateState();
        }
    }

    /// <summary>
    /// A node whose state is <see cref="Tristate.Indeterminate"/> when only some of its children
    /// are checked; that state shows as a checked box with grey text.
    /// </summary>
    public class TristateEnableTreeNode : TreeNode
    {
        private bool m_indeterminate;

        public TristateEnableTreeNode(string text)
            : base(text)
        {
        }

        public Tristate TristateChecked
        {
            get
            {
                if (m_indeterminate)
                    return Tristate.Indeterminate;
                return Checked ? Tristate.True : Tristate.False;
            }
            set
            {
                m_indeterminate = value == Tristate.Indeterminate;
                ForeColor = m_indeterminate ? SystemColors.GrayText : Color.Empty;
                if (Checked != (value != Tristate.False))
                    Checked = value != Tristate.False;
            }
        }

        /// <summary>
        /// Sets the parent, and so on up the tree, from the states of its children.
        /// </summary>
        public void UpdateState()
        {
            TristateEnableTreeNode parent = Parent as TristateEnableTreeNode;
            if (parent == null)
                return;

            int checkedCount = 0;
            bool someChecked = false;
            foreach (TristateEnableTreeNode child in parent.Nodes)
            {
                if (child.TristateChecked == Tristate.True)
                    checkedCount++;
                if (child.TristateChecked != Tristate.False)
                    someChecked = true;
            }

            Tristate parentState = Tristate.Indeterminate;
            if (checkedCount == parent.Nodes.Count)
                parentState = Tristate.True;
            else if (!someChecked)
                parentState = Tristate.False;

            TristateEnableTreeView tree = (TristateEnableTreeView)TreeView;
            tree.m_updatingState = true;
            parent.TristateChecked = parentState;
            tree.m_updatingState = false;
            parent.UpdateState();
        }
    }
}
