/*
 * Button subclass declaring the begin-drag handler interface, adding no members.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIEvent = UnityEngine.EventSystems;

public class VELDEBEXDrag : VELDEBEXButton, IBeginDragHandler
{

}
