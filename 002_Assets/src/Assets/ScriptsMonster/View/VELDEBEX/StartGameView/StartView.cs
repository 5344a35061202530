/*
 * Declares a table cell that exposes a single text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartViewCell : TableViewCell
{
    public UIText text;
}
