/*
 * Reconciles a collection of view models with a fresh list of models, matching them by Id. Ids
 * that have vanished are removed, and items whose model differs are updated in place. Missing
 * entries are then created through creator, and order is aligned with newValues. Because
 * viewModels is passed by ref and can be replaced with a new collection, anything bound to the old
 * instance stops receiving changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;

namespace Brarelio.App.Shopfloor.ViewModel.Base
{
    public static class UpdateLogic
    {
        public static void DoUpdate<TItem, TViewModel>(ObservableCollection<TItem> newValues, ref ObservableCollection<TViewModel> viewModels, Func<TViewModel> creator)
            where TItem : UpdateModelBase
            where TViewModel : IUpdateable
        {
            // A null viewModels is replaced by an empty collection, which newValues can then
            // refill. A null newValues leaves the caller with an empty collection and skips
            // everything below.
            if (newValues == null || viewModels == null)
            {
                viewModels = new ObservableCollection<TViewModel>();
            }
            else
            {
                var currentIds = viewModels.Select(x => x.Item.Id).ToList();
                var newIds = newValues.Select(x => x.Id).ToList();
                var idsToRemove = new List<string>();
                foreach (var currentId in currentIds)
                {
                    if (!newIds.Contains(currentId))
                    {
                        idsToRemove.Add(currentId);
                    }
                }
                foreach (var idToRemove in idsToRemove)
                {
                    viewModels.Remove(viewModels.FirstOrDefault(x => x.Item.Id == idToRemove));
                }
            }
            if (newValues != null)
            {
                foreach (var newValue in newValues)
                {
                    // Update runs only when the model's Equals reports a difference, so unchanged
                    // items keep their view model untouched.
                    if (viewModels.Any(x => (x.Item.Id.Equals(newValue.Id))))
                    {
                        var itemToUpdate = viewModels.FirstOrDefault(x => (x.Item.Id.Equals(newValue.Id)));
                        if (!itemToUpdate.Item.Equals(newValue))
                        {
                            itemToUpdate.Update(newValue);
                        }
                    }
                }
                // An empty list here, whether from the start or after removals, is built fresh in
                // newValues order. A null creator adds nothing.
                if (viewModels.Count == 0)
                {
                    foreach (var newValue in newValues)
                    {
                        if (creator != null)
                        {
                            var viewModel = creator();
                            viewModel.Item = newValue;
                            viewModels.Add(viewModel);
                        }
                    }
                }
                else if (viewModels.Count == newValues.Count)
                {
                    // With equal counts, every remaining id is also in newValues, so only order
                    // can differ. For example, [A,B] against new [B,A] mismatches at i=0 and
                    // triggers a full rebuild.
                    bool isOrderChanged = false;
                    for (int i = 0; i < newValues.Count; i++)
                    {
                        if (viewModels[i].Item.Id != newValues[i].Id)
                        {
                            isOrderChanged = true;
                            break;
                        }
                    }
                    if (isOrderChanged)
                    {
                        // The rebuild discards the existing view models, including ones just
                        // updated above, and assigns a new collection to the caller's reference.
                        viewModels = new ObservableCollection<TViewModel>();
                        foreach (var newValue in newValues)
                        {
                            if (creator != null)
                            {
                                var viewModel = creator();
                                viewModel.Item = newValue;
                                viewModels.Add(viewModel);
                            }
                        }
                    }
                }
                else
                {
                    //update only changed items
                    for (int i = 0; i < newValues.Count; i++)
                    {
                        // Positions are walked in newValues order. For example, [A,C] against new
                        // [A,B,C]: at i=1, C≠B and B is absent, so B is inserted, giving [A,B,C],
                        // and i=2 then matches. A view model whose id appears elsewhere is removed
                        // and recreated at i, so moved items lose their view model.
                        if (viewModels.Count > i)
                        {
                            if (viewModels[i].Item.Id != newValues[i].Id)
                            {
                                if (viewModels.Select(x => x.Item.Id).Contains(newValues[i].Id))
                                {
                                    //Remove after position was changed on list
                                    var vmToRemove = viewModels.FirstOrDefault(x => x.Item.Id == newValues[i].Id);
                                    viewModels.Remove(vmToRemove);
                                }
                                if (creator != null)
                                {
                                    var viewModel = creator();
                                    viewModel.Item = newValues[i];
                                    viewModels.Insert(i, viewModel);
                                }
                            }
                        }
                        else if (creator != null)
                        {
                            var viewModel = creator();
                            viewModel.Item = newValues[i];
                            viewModels.Add(viewModel);
                        }
                    }
                }
            }
        }
    }
}
