/*
 * Runs one timed cooking process at a work station. ProcessRecipe stores the recipe and the chosen
 * ingredients, resets the timer and starts the base process. OnTick adds frame time until the
 * recipe's realtime duration is reached, then FinishProcessing removes the ingredients, gives the
 * product to the interacting character, raises OnSchemeCrafted and exits. Ending the interaction
 * mid-process breaks it and clears the state, so ingredients are consumed only on completion.
 * RemoveIngredients and PublishOnCooked are shared with subclasses.
 */
using ElleLia.Core.Quests.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Logic;
using ElleLia.VF.Production.Cooking.Data;
using ElleLia.VF.Production.Logic;
using ElleLia.VF.Settlement.Data;
using ElleLia.VF.Settlement.Logic;
using UnityEngine;

namespace ElleLia.VF.Production.Cooking.Logic
{
	public class CookingStageManager : WorkStationStageManager,
		ICookingStageManager,
		IWorkStationAchievementStage<CookingRecipeSO>
	{
		/// <summary>
		/// Item ID of the empty waterskin that replaces an emptied water container, and that
		/// CookingProcessStageManager turns back into water.
		/// </summary>
		protected const long WATERSKIN_ITEM_ID = 1689910717186048;

		private readonly ItemsDatabaseSO _itemsDatabase;
		private readonly IProductionSceneManager _productionManager;
		
		private CookingRecipeSO _currentRecipe;
		private List<CookingRecipeSO.InterchangeableIngredient> _currentRecipeIngredients;

		/// <summary>
		/// Realtime seconds spent on the current recipe. It is reset on start, break and exit.
		/// </summary>
		private float _timer;
		private IInventoryObjectManager _instigatorInventoryManager;
		
		protected CookingStageDefinition CookingDefinition { get; }
		/// <summary>
		/// For example, a timer of 3 on a 12-second recipe gives 0.25, and the value is 0 when no
		/// recipe is set.
		/// </summary>
		public float CraftingProgress => _currentRecipe != null ? _timer / _currentRecipe.RealtimeCraftingProductionSeconds : 0.0f;
		public CookingRecipeSO[] Recipes => CookingDefinition.Recipes;
		
		public event Action<CookingRecipeSO> OnSchemeCrafted;
		
		public CookingStageManager(
			IObjectContainer p_container, 
			CookingStageDefinition p_definition, 
			WorkStationStageData p_stageData) 
		: base(p_container, p_definition, p_stageData)
		{
			CookingDefinition = p_definition;

			_autoExitInteraction = false;
			OnStarted += p => false;
			
			_itemsDatabase = Container.Scene.Project.Databases.GetElement<ItemsDatabaseSO>(true);
			_productionManager = Container.Scene.GetElement<IProductionSceneManager>(true);
		}
		
		#region Logic-Implementation

		protected override void OnProcess()
		{
		}

		protected override void OnTick()
		{
			_timer += Time.deltaTime;

			if (_timer >= _currentRecipe.RealtimeCraftingProductionSeconds)
			{
				FinishProcessing();
			}
		}

		private void FinishProcessing()
		{
			// Ingredients are taken only here, so a process broken earlier costs the player
			// nothing.
			RemoveIngredients(_currentRecipeIngredients);
            
			UintID productScheme = _currentRecipe.Product.ElementID;
			Item productItem = _itemsDatabase.CreateEntityInstance(Container.Scene, productScheme);
            
			_interaction.Instigator.Container.GetElement<IInventoryObjectManager>(true).Add(productItem, _currentRecipe.Amount);
			PublishOnCooked(_currentRecipe);
			ExitProcess();
		}

		protected override void OnBreakProcess()
		{
			_currentRecipe = null;
			_currentRecipeIngredients = null;
			_timer = 0.0f;
		}

		protected override void OnExitProcess()
		{
			_currentRecipe = null;
			_currentRecipeIngredients = null;
			_timer = 0.0f;
		}

		protected override void OnEndInteract()
		{
			// Leaving mid-process breaks it, which clears the recipe, ingredients and timer.
			if (IsProcessing)
			{
				BreakProcess();
			}
		}
		#endregion

		internal virtual void ProcessRecipe(CookingRecipeSO p_recipe,
			List<CookingRecipeSO.InterchangeableIngredient> p_ingredients)
		{
			_currentRecipe = p_recipe;
			_currentRecipeIngredients = p_ingredients;
			_timer = 0.0f;
			
			Process();
		}
		
		/// <summary>
		/// Needs an active interaction. A null list is logged and ignored.
		/// </summary>
		protected void RemoveIngredients(List<CookingRecipeSO.InterchangeableIngredient> p_ingredients)
		{
			if (p_ingredients == null)
			{
				Debug.LogError($"[\"{Container.GameObject.name}\"] Ingredients cannot be null!");
				return;
			}

			IInventoryObjectManager inventory = _interaction.Instigator.Container.GetElement<IInventoryObjectManager>(true);
			
			foreach (CookingRecipeSO.InterchangeableIngredient ingredient in p_ingredients)
			{
				// Water is drawn from the containers' UsageValue rather than removed as items.
				if (ingredient.Item.IsWaterScheme())
				{
					ItemStack[] stacks = inventory.GetStacks(ingredient.Item);

					// A container holding exactly the needed amount is removed whole and swapped
					// for an empty waterskin.
					ItemStack waterItemStack = stacks.FirstOrDefault(stack => ((BufferItem)stack.Item).UsageValue == ingredient.Count);
					
					if (waterItemStack != null)
					{
						inventory.Remove(waterItemStack);
						inventory.Add(WATERSKIN_ITEM_ID, "", 1);
					}
					else
					{
						int restCount = ingredient.Count;

						// Otherwise the fullest containers are drained first. For example, needing
						// 5 from containers holding 4 and 3 empties the first (swapped for a
						// waterskin) and leaves the second at 2.
						foreach (ItemStack stack in stacks.OrderByDescending(stack => ((BufferItem)stack.Item).UsageValue))
						{
							BufferItem item = (BufferItem)stack.Item;
							int minVolume = (int) Math.Min(restCount, item.UsageValue);
							item.UsageValue -= minVolume;
							restCount -= minVolume;

							if (item.UsageValue <= 0)
							{
								inventory.Remove(item, 1);
								inventory.Add(WATERSKIN_ITEM_ID, "", 1);
							}
						
							if(restCount <= 0) break;
						}
					}
				}
				else
				{
					// Non-water ingredients are removed by count with an empty extra string.
					inventory.Remove(ingredient.Item, "", ingredient.Count);
				}
			}
		}

		protected void PublishOnCooked(CookingRecipeSO p_recipe)
		{
			OnSchemeCrafted?.Invoke(p_recipe);
		}
	}
}
