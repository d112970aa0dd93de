/*
 * Keeps a list of menu items for a combo control together with a selected item that cycles forward
 * and backward with wrap-around. Each AddMenuItem overload builds a MenuScreen.MenuItem from its
 * arguments, appends it and moves the selection back to the first item. SelectNext and
 * SelectPrevious step selectedComboItemIndex and then read the item at that position.
 */
using System;
using System.Collections.Generic;

namespace ValdaLor
{
    public class ComboItemComponent : Component
    {
        /// <summary>
        /// Can be swapped out through ComboItems; selectedComboItemIndex is not recomputed when
        /// that happens.
        /// </summary>
        internal List<MenuScreen.MenuItem> comboItems = new List<MenuScreen.MenuItem>();
        private MenuScreen.MenuItem selectedComboItem = null;
        private int selectedComboItemIndex = 0;

        public MenuScreen.MenuItem SelectedComboItem
        {
            get { return selectedComboItem; }
            set
            {
                // An item that is not in the list gives an index of -1, so the next SelectNext
                // picks the first item.
                selectedComboItem = value;
                // Cycling goes on from the item set here.
                selectedComboItemIndex = comboItems.IndexOf(value);
            }
        }

        public List<MenuScreen.MenuItem> ComboItems
        {
            get { return comboItems; }
            set { comboItems = value; }
        }

        public void AddMenuItem(string itemText, MenuScreen itemLink)
        {
            MenuScreen.MenuItem newComboItem =
              new MenuScreen.MenuItem(itemText, itemLink);

            // Every add moves the selection back to item 0, whatever was selected before.
            ComboItems.Add(newComboItem);
            SelectedComboItem = ComboItems[0];
        }

        public void AddMenuItem(
          string itemText, MenuScreen itemLink, MenuState menuState)
        {
            MenuScreen.MenuItem newComboItem =
              new MenuScreen.MenuItem(itemText, itemLink, menuState);

            ComboItems.Add(newComboItem);
            SelectedComboItem = ComboItems[0];
        }

        public void AddMenuItem(string itemText,
          MenuScreen itemLink, MenuState menuState, TriggerStates triggerStates)
        {
            MenuScreen.MenuItem newComboItem =
              new MenuScreen.MenuItem(itemText,
              itemLink, menuState, triggerStates);

            ComboItems.Add(newComboItem);
            SelectedComboItem = ComboItems[0];
        }

        public void AddMenuItem(string itemText,
          MenuScreen itemLink, MenuState menuState, StateOfGame gameState)
        {
            MenuScreen.MenuItem newComboItem =
              new MenuScreen.MenuItem(itemText,
              itemLink, menuState, gameState);

            ComboItems.Add(newComboItem);
            SelectedComboItem = ComboItems[0];
        }

        public void AddMenuItem(string itemText, MenuScreen itemLink,
          MenuState menuState, TriggerStates triggerStates, StateOfGame gameState)
        {
            MenuScreen.MenuItem newComboItem =
              new MenuScreen.MenuItem(itemText, itemLink,
              menuState, triggerStates, gameState);

            ComboItems.Add(newComboItem);
            SelectedComboItem = ComboItems[0];
        }

        internal void SelectNext()
        {
            selectedComboItemIndex++;
            // Wraps past the end: with 3 items, index 2 becomes 3, which equals Count, so it
            // returns to 0.
            if (selectedComboItemIndex == ComboItems.Count)
            {
                selectedComboItemIndex = 0;
            }
            selectedComboItem = ComboItems[selectedComboItemIndex];
        }

        internal void SelectPrevious()
        {
            // Wraps below the start: index 0 becomes -1 and is set to Count - 1, the last item.
            selectedComboItemIndex--;
            if (selectedComboItemIndex == -1)
            {
                selectedComboItemIndex = ComboItems.Count - 1;
            }
            selectedComboItem = ComboItems[selectedComboItemIndex];
        }
    }
}
