/*
 * Adds to the tree library's node what the category list needs: an id, a parent id, a title, an
 * icon and a tap command. Tapping toggles IsExpanded, and tapping a node without children also
 * asks the root page to navigate to it. The icon is reworked whenever IsExpanded changes or
 * children are added or removed: minus or plus for parents, a camera icon for leaves. This
 * replaces any Icon assigned earlier.
 */
using System.Windows.Input;
using TreeView.Tree;
using Xamarin.Forms;
using Reskin.Soundboard.Core.Pages;
using Reskin.Soundboard.Core.Extensions;

namespace Reskin.Soundboard.Core.Views.CategoryTreeViewModule
{
    public class CategoryTreeNode : TreeNode<CategoryTreeNode>
    {
        public CategoryTreeNode() : base()
        {
            // Ignore Async Call
            this.TappedCommand = new Command(async (obj) =>
            {
                // The toggle also runs on leaves, which only changes nothing visible since a
                // leaf's icon ignores IsExpanded. A node that is given its own TappedCommand skips
                // this whole handler.
                this.IsExpanded = !this.IsExpanded;


                if (!this.hasChildren)
                {
                    await AppPage.RootPage.NavigateAsync(this.Id, this.Title);
                }
            });

            // A parent's plus or minus icon needs its children, which are added after IsExpanded.
            this.Children.CollectionChanged += (sender, e) => this.SetIcon();
        }

        private string _Title = string.Empty;
        private string _Icon = string.Empty;

        public ICommand TappedCommand { get; set; }

        private bool _IsExpanded = false;
        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                this.Set<bool>(nameof(this.IsExpanded), ref _IsExpanded, value);

                this.SetIcon();
            }
        }


        /// <summary>
        /// WidthRequest value for the Spacer in the DataTemplate
        /// </summary>
        public double IndentWidth { get { return (this.Depth - 1) * 30; } }


        public string Title
        {
            get { return this._Title; }
            set { this.Set(nameof(this.Title), ref _Title, value); }
        }

        public string Icon
        {
            get { return this._Icon; }
            set { this.Set(nameof(this.Icon), ref _Icon, value); }
        }

        public int Id { get; set; }

        public int? ParentId { get; set; }

        /// <summary>
        /// For example, a node with two children that is collapsed shows "plus.png", and once
        /// expanded it shows "minus.png".
        /// </summary>
        private void SetIcon()
        {
            string icon = null;

            if (this.hasChildren)
            {
                icon = (this.IsExpanded) ? "minus.png" : "plus.png";
            }
            else
            {
                icon = "camicon.png";
            }
            this.Icon = icon;
        }


        private bool hasChildren
        {
            get
            {
                return this.Children.HasElements();
            }
        }

        /// <summary>
        /// IndentWidth is worked out from Depth, so it is announced whenever Depth changes. For
        /// example, Depth 1 gives 0 and Depth 3 gives 60.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Depth")
            {
                base.OnPropertyChanged("IndentWidth");
            }
        }
    }
}
