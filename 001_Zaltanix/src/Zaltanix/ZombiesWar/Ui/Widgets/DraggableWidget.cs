/*
 * Makes a UI object follow the pointer during a drag and exposes the drag's start, moves and end
 * as callbacks. Initialize records the rest position that ResetPosition returns to. Dispose drops
 * the callbacks so listeners stop hearing about drags. A drag moves the object only if
 * IsInteractable was true when it began, because OnDrag and OnEndDrag check only the flag set in
 * OnBeginDrag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
  /// <summary>
  /// Moves its object with the pointer while dragged, keeping the offset it was grabbed at, and
  /// reports the start, each move and the end of the drag.
  /// </summary>
  public class DraggableWidget : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable,
    IBeginDragHandler, IDragHandler, IEndDragHandler
  {
    public Action<PointerEventData> OnDragStart;
    public Action<PointerEventData> OnDragged;
    public Action<PointerEventData> OnDragEnd;

    public bool IsInteractable = true;

    /// <summary>
    /// The rest position used by ResetPosition, set by Initialize or UpdateOriginalPosition.
    /// </summary>
    private Vector3 _originalPosition;
    private Vector3 _grabOffset;
    private bool _isDragging;

    public bool IsInitialized { get; private set; }

    public void Initialize()
    {
      // Repeated calls keep the first recorded position; use UpdateOriginalPosition to change it.
      if (IsInitialized)
        return;
      UpdateOriginalPosition();
      IsInitialized = true;
    }

    public void Dispose()
    {
      if (!IsInitialized)
        return;
      // Clearing the callbacks lets Initialize run again later with fresh listeners.
      OnDragStart = null;
      OnDragged = null;
      OnDragEnd = null;
      IsInitialized = false;
    }

    public void UpdateOriginalPosition()
    {
      _originalPosition = transform.position;
    }

    public void ResetPosition()
    {
      // Clearing the flag makes the rest of the current drag ignored, so OnDragEnd's callback does
      // not fire for it.
      _isDragging = false;
      transform.position = _originalPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
      if (!IsInteractable)
        return;
      _isDragging = true;
      // The offset keeps the grab point under the pointer. An object at (100,200) grabbed with the
      // pointer at (110,190) stores (-10,10), so when the pointer reaches (300,300) the object
      // sits at (290,310).
      _grabOffset = transform.position - (Vector3)eventData.position;
      if (OnDragStart != null)
        OnDragStart(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
      // Only a drag that began while the widget was interactable moves it.
      if (!_isDragging)
        return;
      transform.position = (Vector3)eventData.position + _grabOffset;
      if (OnDragged != null)
        OnDragged(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
      if (!_isDragging)
        return;
      _isDragging = false;
      if (OnDragEnd != null)
        OnDragEnd(eventData);
    }
  }
}
