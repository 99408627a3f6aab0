/*
 * A popup panel that holds the item slots which Statistics fills with gathered items.
 */
using System.Collections.Generic;

public class StatisticsIngredient : PopupWindow
{
    public List<StatisticsIngredientItem> Items;
}
