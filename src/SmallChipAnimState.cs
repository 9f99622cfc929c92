/*
 * A swing state that adds nothing to SwingAnimState's behaviour.
 */
using UnityEngine;

public class SmallChipAnimState : SwingAnimState
{
}
