/*
 * Drives a group video call screen that lays the call tiles out in a grid and can switch to one
 * enlarged tile. It listens to the controller's video slots (adds, removes, and each slot's
 * StreamId or KeyID changes) and to the virtual items. On each change it rebuilds the call items
 * view where needed, raises change notices for the row and column counts, and rechecks the
 * enlarged tile. Two commands switch between the enlarged view and the full grid.
 */
using Zaldato.Dispatcher.Command;
using Zaldato.DataModel.Imps;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Zaldato.Message.AV.Views
{
    public class GroupVideoViewModel : GroupCallViewModel
    {
        #region private

        private bool isShowAmplifyingFrame;

        private bool isShowButtons = true;

        private GroupCallViewModel.InCallViewModel selectedItem;

        #endregion

        #region override

        /// <summary>
        /// Only video slots that have a StreamId count as base items; the filter is re-run on every
        /// read, so a slot drops out as soon as its StreamId becomes null.
        /// </summary>
        protected override IEnumerable<IKeyId> BaseItems
        {
            get
            {
                return this.GroupCallController.videoSlots.Where(n => n.StreamId != null);
            }
        }

        public bool IsShowButtons
        {
            get => this.isShowButtons;
            set
            {
                this.isShowButtons = value;
                this.OnPropertyChanged("IsShowButtons");
            }
        }

        #endregion

        #region props

        public bool IsShowAmplifyingFrame
        {
            get => this.isShowAmplifyingFrame;
            set
            {
                this.isShowAmplifyingFrame = value;
                this.OnPropertyChanged("IsShowAmplifyingFrame");
            }
        }

        public GroupCallViewModel.InCallViewModel SelectedItem
        {
            get => this.selectedItem;
            set
            {
                // Assigning the value already held raises no change notice.
                if (value == this.selectedItem) return;
                this.selectedItem = value;
                this.OnPropertyChanged("SelectedItem");
            }
        }


        /// <summary>
        /// Sums the tile counts of every container in CallItemsView, then picks the rows: up to 2
        /// tiles give 1 row, up to 6 give 2, and more give 3. For example, 5 tiles give 2 rows.
        /// </summary>
        public int VideoRows
        {
            get
            {
                int tileCount = 0;
                foreach (var item in this.CallItemsView)
                {
                    CollectionContainer container = item as CollectionContainer;
                    // A ListCollectionView contributes its Count as seen through the view; another
                    // ICollection contributes its plain Count; any other collection adds nothing.
                    if (container.Collection is ListCollectionView)
                    {
                        tileCount += (container.Collection as ListCollectionView).Count;
                    }
                    else if (container.Collection is System.Collections.ICollection)
                    {
                        tileCount += (container.Collection as System.Collections.ICollection).Count;
                    }

                }

                if (tileCount <= 2)
                    return 1;
                if (tileCount <= 6)
                    return 2;
                return 3;
            }
        }

        public int VideoColumns
        {
            get
            {
                int tileCount = 0;
                foreach (var item in this.CallItemsView)
                {
                    CollectionContainer container = item as CollectionContainer;
                    if (container.Collection is ListCollectionView)
                    {
                        tileCount += (container.Collection as ListCollectionView).Count;
                    }
                    else if (container.Collection is System.Collections.ICollection)
                    {
                        tileCount += (container.Collection as System.Collections.ICollection).Count;
                    }

                }

                // Columns are the tile count divided by the rows, rounded up, and at least 1. For
                // example, 5 tiles over 2 rows give 3 columns, 9 tiles over 3 rows give 3, and 0
                // tiles give 1.
                return Math.Max(1, (tileCount / this.VideoRows) + (tileCount % this.VideoRows != 0 ? 1 : 0));
            }
        }
        #endregion

        #region command

        public ICommand ToAmplifyingFrameCommand { get; private set; }

        public ICommand ToAllFrameCommand { get; private set; }
        #endregion
        public GroupVideoViewModel()
        {
            this.DisplayItemMaxCount = 9;
            this.GroupCallController.videoSlots.CollectionChanged += (s, e) =>
           {
               // The view is rebuilt first so that the row and column notices and the selection
               // check read the new set of tiles.
               this.UpdateCallItemsView();
               this.UpdateVideosRC();
               this.UpdateSelectedFrame();
           };
            // Virtual item changes only refresh the grid size and the selection; the call items
            // view is not rebuilt here.
            this.VirtualItems.CollectionChanged += (s, e) =>

            {
                this.UpdateVideosRC();
                this.UpdateSelectedFrame();
            };

            foreach (var item in this.GroupCallController.videoSlots)
            {
                // A StreamId or KeyID change alters the membership of BaseItems without any
                // collection change, so each slot that exists when the constructor runs gets its
                // own handler.
                item.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "StreamId" || e.PropertyName == "KeyID")
                    {
                        this.UpdateCallItemsView();
                        this.UpdateVideosRC();
                        this.UpdateSelectedFrame();
                    }
                };
            }

            this.ToAmplifyingFrameCommand = new VMCommand((obj) =>
            {
                this.IsShowAmplifyingFrame = true;
                // If the command parameter is not an InCallViewModel, the enlarged view is still
                // shown, but with no selected item.
                this.SelectedItem = obj as GroupCallViewModel.InCallViewModel;
            });

            this.ToAllFrameCommand = new VMCommand((obj) =>
            {
                this.IsShowAmplifyingFrame = false;
                this.SelectedItem = null;
            });

        }

        /// <summary>
        /// When the selected key is in neither the base items nor the virtual items, the first
        /// in-call item with a KeyID takes its place, or null if there is none. A selection that is
        /// a base item is then swapped for the InCallItems entry with the same key.
        /// </summary>
        private void UpdateSelectedFrame()
        {

            if (this.SelectedItem == null)
                return;

            if (!this.BaseItems.Any(n => n.KeyID == this.SelectedItem.Model.KeyID) &&
            !this.VirtualItems.Any(n => n.Model.KeyID == this.SelectedItem.Model.KeyID))
            {
                this.SelectedItem = this.InCallItems.FirstOrDefault(n => n.Model.KeyID != null);
            }

            if (this.SelectedItem == null)
                return;

            if (this.BaseItems.Any(n => n.KeyID == this.SelectedItem.Model.KeyID))
            {
                this.SelectedItem = this.InCallItems.FirstOrDefault(n => n.Model.KeyID == this.SelectedItem.Model.KeyID);
            }

        }

        private void UpdateVideosRC()
        {
            // Both counts are computed getters, so bindings only re-read them when these notices
            // are raised.
            this.OnPropertyChanged("VideoRows");
            this.OnPropertyChanged("VideoColumns");
        }

        public override void AddVirtualViews(bool needCreateFrame = false, params VirtualViewModel[] views)
        {
            // True is always passed to the base method, whatever needCreateFrame the caller gave;
            // the grid size is refreshed afterwards.
            base.AddVirtualViews(true, views);
            this.UpdateVideosRC();
        }
    }

}
