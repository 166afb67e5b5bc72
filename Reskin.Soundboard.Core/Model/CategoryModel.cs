/*
 * Plain data holder for a category; Order and ParentCategoryId may be null.
 */
using System;
namespace Reskin.Soundboard.Core.Model
{
    public class CategoryModel
    {
        #region Properties
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public Int32? Order { get; set; }
        public Int32? ParentCategoryId { get; set; }
        #endregion
    }
}
