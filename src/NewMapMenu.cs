/*
 * A map menu with no behavior beyond the open and close slide that SlidingMenu provides.
 */
using UnityEngine;

public class NewMapMenu : SlidingMenu<NewMapMenu> {
}
