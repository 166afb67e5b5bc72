/*
 * Builds the category tree shown by the view from a flat list of nodes. RefreshTree replaces
 * MyTree with a new "Categories" root and adds the fixed entries around the categories, and
 * PopulateTree nests each listed node under the node whose Id matches its ParentId. The fixed
 * entries appear only when the list has elements, so an empty list leaves a bare root.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Views.CategoryTreeViewModule;
using TreeView.Helpers;
using TreeView.Tree;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.ViewModels
{
    public class CategoryTreeViewModel : ObservableObject
    {
        private CategoryTreeNode _MyTree;
        public CategoryTreeNode MyTree
        {
            get { return this._MyTree; }
            set { this.Set(nameof(this.MyTree), ref _MyTree, value); }
        }

        public ICommand AddNodeCommand { get; protected set; }


        public CategoryTreeViewModel()
        {
        }


        /// <summary>
        /// Each call builds a fresh root instead of editing the old one, so the MyTree setter tells
        /// the view to take the whole new tree. The steps run in order so that the fixed entries
        /// come first and the privacy entry comes last.
        /// </summary>
        public void RefreshTree(List<CategoryTreeNode> nodeList)
        {
            var addFavNode = nodeList.HasElements();
            this.InitializeTree(addFavNode);
            this.PopulateTree(nodeList);

            this.AddPrivacyPolicy(addFavNode);
        }

        private void InitializeTree(bool addFavNode)
        {



            this.MyTree = new CategoryTreeNode()
            {
                Title = "Categories",
                IsExpanded = true,
            };

            if (addFavNode)
            {
                // Icon is set after IsExpanded in the initializer, so it overrides the icon that
                // the IsExpanded setter chose. It stays that way because these nodes get no
                // children, which would make the node choose its icon again.
                this.MyTree.Children.Add(new CategoryTreeNode()
                {
                    Id = -1,
                    Title = AppResource.FavsText,
                    IsExpanded = false,
                    Icon = "hearticon.png"
                });

                this.MyTree.Children.Add(new CategoryTreeNode()
                {
                    Id = -3,
                    Title = AppResource.InterestingCamsText,
                    IsExpanded = false,
                    Icon = "interestingIcon.png"
                });
            }


        }

        /// <summary>
        /// Recursive depth-first nesting that adds each node instance from the list itself. For
        /// example, {Id 5, ParentId null} goes under the root, and {Id 7, ParentId 5} then goes
        /// under node 5. A node whose ParentId matches no placed node is never added.
        /// </summary>
        private void PopulateTree(List<CategoryTreeNode> nodeList, CategoryTreeNode root = null)
        {
            root = root ?? this.MyTree;

            // A null ParentId counts as 0, and the root's Id is never set, so it is 0 too. Nodes
            // without a parent therefore land at the top level.
            var children = nodeList.Where(n => n.ParentId.GetValueOrDefault() == root.Id).ToList();
            if (children.Count == 0)
            {
                return;
            }

            foreach (var child in children)
            {
                root.Children.Add(child);
                this.PopulateTree(nodeList, child);
            }
        }


        private void AddPrivacyPolicy(bool addPrivacyPolicyNode)
        {
            if (addPrivacyPolicyNode)
            {
                //ADDED AS THE FINAL CHILD, REGARDLESS OF TIER
                this.MyTree.Children.Add(new CategoryTreeNode()
                {
                    Id = -2,
                    Title = AppResource.PrivacyPolicyText,
                    IsExpanded = false,
                    TappedCommand = new Command((obj) =>
                    {
                        Device.OpenUri(new System.Uri("http://apps.example/mobile/privacypolicy.html"));
                    }),
                    Icon = "privacy.png"
                });

            }


        }


    }
}
