/*
 * Contract for a menu that can be opened and closed.
 */
using UnityEngine;

public interface IMenu
{
    void Open();

    void Close();
}
