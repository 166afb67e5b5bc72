// Stand-in for the TreeView helpers the menu is built on (TreeView.Helpers, TreeView.Tree,
// TreeView.Views): observable objects, tree nodes that know their depth, and a layout that shows
// a node's header and, while the node's IsExpanded is true, its children, nested to any depth.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TreeView.Tree;
using Xamarin.Forms;

namespace TreeView.Helpers
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(string propertyName, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace TreeView.Tree
{
    public interface ITreeNode
    {
        int Depth { get; }

        IEnumerable<ITreeNode> ChildNodes { get; }
    }

    public class TreeNode<T> : Helpers.ObservableObject, ITreeNode where T : TreeNode<T>
    {
        private int _depth;

        public TreeNode()
        {
            Children.CollectionChanged += (sender, e) => SetChildrenDepth();
        }

        public ObservableCollection<T> Children { get; } = new ObservableCollection<T>();

        /// <summary>
        /// The root is 0, and a child is one more than its parent.
        /// </summary>
        public int Depth
        {
            get => _depth;
            private set
            {
                if (Set(nameof(Depth), ref _depth, value))
                    SetChildrenDepth();
            }
        }

        IEnumerable<ITreeNode> ITreeNode.ChildNodes => Children;

        private void SetChildrenDepth()
        {
            foreach (TreeNode<T> child in Children)
                child.Depth = Depth + 1;
        }
    }
}

namespace TreeView.Views
{
    public class TreeNodeView : StackLayout
    {
        public TreeNodeView()
        {
            Spacing = 0;
        }

        public Func<ITreeNode, View> HeaderCreationFactory { get; set; }

        public Func<TreeNodeView> NodeCreationFactory { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Children.Clear();

            if (!(BindingContext is ITreeNode node))
                return;

            var header = HeaderCreationFactory?.Invoke(node);
            if (header != null)
                Children.Add(header);

            var childrenLayout = new StackLayout { Spacing = 0 };
            childrenLayout.SetBinding(IsVisibleProperty, "IsExpanded");
            foreach (var child in node.ChildNodes)
            {
                var childView = NodeCreationFactory?.Invoke() ?? new TreeNodeView();
                childView.HeaderCreationFactory = HeaderCreationFactory;
                childView.NodeCreationFactory = NodeCreationFactory;
                childView.BindingContext = child;
                childrenLayout.Children.Add(childView);
            }
            Children.Add(childrenLayout);
        }
    }
}
