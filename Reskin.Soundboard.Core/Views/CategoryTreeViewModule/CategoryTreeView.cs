/*
 * A tree view built from a CategoryTreeViewModel: every child node is a TreeNodeView that fills
 * the width, every non-root node gets a CategoryTreeCardView header, and the view model's MyTree
 * is the binding context.
 */
using System.Collections.Generic;
using TreeView.Tree;
using TreeView.Views;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Views.CategoryTreeViewModule
{
    public class CategoryTreeView : TreeNodeView
    {
        private ViewModels.CategoryTreeViewModel ViewModel;


        public CategoryTreeView()
        {
            ViewModel = new ViewModels.CategoryTreeViewModel();
            
            NodeCreationFactory = () =>
                new TreeNodeView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };

            HeaderCreationFactory = node =>
            {
                // The root (depth 0) gets an empty ContentView, so only its descendants show as
                // cards.
                if (node.Depth == 0)
                {
                    return new ContentView();
                }

                return new CategoryTreeCardView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };
            };

            BindingContext = ViewModel.MyTree;
        }





        public void RefreshTree(List<CategoryTreeNode> nodeList)
        {
            ViewModel.RefreshTree(nodeList);
            // Setting the binding context again after the refresh makes the view use the tree the
            // view model now holds.
            BindingContext = ViewModel.MyTree;
        }

    }
}
