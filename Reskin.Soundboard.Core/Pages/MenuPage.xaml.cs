/*
 * Drives the side menu: the page binds to itself, shows the app name as its title, and builds a
 * category tree from cached category data. It retries the online fetch while
 * GlobalContainer.CategoriesApiCallSuccessful is false. PopulateCategoriesTree and
 * RefreshCategories call each other. During a refresh _canTap is false, so the nested
 * RefreshCategories returns at once and the retry goes at most one level deep. That success flag
 * also decides whether the info text shows and whether the tree is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Reskin.Soundboard.Core.Data;
using Reskin.Soundboard.Core.Extensions;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Resources;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Views.CategoryTreeViewModule;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Reskin.Soundboard.Core.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Bound through PageTitleBindingProperty and set to the app name in the constructor.
        /// </summary>
        public string PageTitle
        {
            get => (string)GetValue(PageTitleBindingProperty);
            set => SetValue(PageTitleBindingProperty, value);
        }

        public ICommand RefreshCategoriesCommand => new Command(async (o) => await RefreshCategories());

        /// <summary>
        /// Stays false while a refresh runs. The finally block resets it, so a thrown fetch does
        /// not leave refreshing blocked.
        /// </summary>
        private bool _canTap = true;
        /// <summary>
        /// REFRESH butonu için
        /// </summary>
        private async Task RefreshCategories()
        {
            if (!_canTap) return;
            try
            {
                _canTap = false;
                // Fetches online only when the last call was unsuccessful, then rebuilds the tree
                // through PopulateCategoriesTree.
                if(!GlobalContainer.CategoriesApiCallSuccessful) await LiveCamDataHelper.GetCategoriesOnline();
                await PopulateCategoriesTree();
            }
            catch (Exception ex)
            {
                Firebase.LogError(new Exception("Category dataları çekilirken bir hata oluştu." + Environment.NewLine, ex));
            }
            finally
            {
                _canTap = true;
            }
        }

        public bool InfoTextVisible
        {
            get => (bool)GetValue(InfoTextVisibleBindingProperty);
            set => SetValue(InfoTextVisibleBindingProperty, value);
        }

        public MenuPage()
        {
            InitializeComponent();
            PageTitle = AppResource.AppNameText;
            // Binding to the page itself lets the XAML reach PageTitle, InfoTextVisible and the
            // refresh command.
            BindingContext = this;
        }

        public async Task PopulateCategoriesTree()
        {
            // Fetches here only when the last call failed and nothing is cached, so an existing
            // list is shown without waiting.
            if (!GlobalContainer.CategoriesApiCallSuccessful && 
                GlobalContainer.Categories.Count == 0)
                await LiveCamDataHelper.GetCategoriesOnline();

            InitializeCategoryTree();

            // Makes a second attempt only when the first left the flag false and the device is
            // online.
            if (!GlobalContainer.CategoriesApiCallSuccessful && 
                ConnectivityHelper.IsConnectedToInternet())
                await RefreshCategories();

            //Eğer çağrı başarısızsa, bilgi yazısını göster ve bitir
            InfoTextVisible = !GlobalContainer.CategoriesApiCallSuccessful;

            // After a success the tree is rebuilt from the fresh data; after a failure the tree
            // built above stays.
            if (!InfoTextVisible)
                InitializeCategoryTree();
        }

        private void InitializeCategoryTree()
        {
            // Sorts by parent, then by Order. For example, (parent 0, order 2), (parent 5, order
            // 1) and (parent 0, order 1) become (0,1), (0,2), (5,1). Nodes stay flat, linked only
            // by ParentId, and are collapsed.
            var categories = DataContainer.GetCategories()
                .OrderBy(c => c.ParentCategoryId).ThenBy(c => c.Order)
                .ToList();

            var trees = new List<CategoryTreeNode>();

            foreach (var item in categories)
            {
                trees.Add(new CategoryTreeNode
                {
                    Id = item.Id,
                    ParentId = item.ParentCategoryId,
                    Title = item.Name,
                    IsExpanded = false
                });
            }

            CategoryTreeRoot.RefreshTree(trees);
        }

        private static readonly BindableProperty RefreshCategoriesCommandProperty =
            BindableProperty.Create(nameof(RefreshCategoriesCommand), typeof(ICommand), typeof(MenuPage), null, BindingMode.OneWay);

        private static readonly BindableProperty InfoTextVisibleBindingProperty =
            BindableProperty.Create(nameof(InfoTextVisible), typeof(bool), typeof(MenuPage), false, BindingMode.OneWay);

        private static readonly BindableProperty PageTitleBindingProperty =
            BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(MenuPage), string.Empty, BindingMode.OneWay);
    }
}
