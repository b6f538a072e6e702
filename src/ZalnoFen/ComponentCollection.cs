using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalnoFen
{
  /// <summary>
  /// Serialized list of components to allow quick access given a name
  /// </summary>
  public abstract class ComponentCollection<TComponent> : MonoBehaviour where TComponent : Component
  {
    #region - Components -

    /// <summary>
    /// Stored as Component, not TComponent, so lookups cast with "as" and yield null for entries of
    /// another type.
    /// </summary>
    [SerializeField]
    protected List<Component> components = new List<Component>();
    [SerializeField]
    private bool deactivateChildrenOnAwake = true;

    #endregion

    #region - Properties -

    [SerializeField]
    private string collectionName;
    /// <summary>
    /// The name of this collection. Defaults to the GameObject name.
    /// </summary>
    /// <value>The name of the collection.</value>
    public string CollectionName
    {
      get
      {
        // Falls back to the GameObject name when the serialized name is null or empty.
        return (!string.IsNullOrEmpty(collectionName)) ? collectionName : name;
      }
    }

    [SerializeField]
    private bool collectChildrenOnAwake;

    #endregion

    /// <summary>
    /// Adds children of this actor game object to the list.
    /// </summary>
    public virtual void CollectChildComponents()
    {
      // Clearing first means repeated calls never duplicate entries; children without a TComponent
      // are skipped.
      components.Clear();

      // Only direct children are visited, not deeper descendants.
      foreach (Transform child in transform)
      {
        TComponent comp = child.GetComponent<TComponent>();
        if (comp)
        {
          components.Add(comp);
        }
      }
    }

    /// <summary>
    /// Gets the current active component
    /// </summary>
    /// <value>The live component.</value>
    public virtual TComponent LiveComponent
    {
      get
      {
        TComponent liveComponent = null;
        // Returns the first entry whose own GameObject is active (activeSelf), ignoring parent
        // activity; null when none is active or the list is empty.
        for (int i = 0; liveComponent == null && i < components.Count; ++i)
        {
          if (components[i].gameObject.activeSelf) liveComponent = components[i] as TComponent;
        }

        return liveComponent;
      }
    }

    /// <summary>
    /// Returns the child with the given name, if any.
    /// </summary>
    /// <param name="name">The full name of the desired child.</param>
    public virtual TComponent GetChildByName(string name)
    {
      if (name == null) throw new ArgumentNullException("name");

      TComponent childSprite = null;
      for (int i = 0; childSprite == null && i < components.Count; ++i)
      {
        // Exact, case-sensitive match; the first match in list order wins when names repeat.
        if (components[i].name.Equals(name)) childSprite = components[i] as TComponent;
      }

      return childSprite;
    }

    /// <summary>
    /// Determines whether the given renderer is owned by this actor.
    /// </summary>
    public virtual bool OwnsChild(TComponent renderer)
    {
      bool owns = false;
      // The comparison runs in the increment clause, so the loop exits on the step after a match.
      for (int i = 0; !owns && i < components.Count; owns = (components[i] == renderer), ++i)
      {
      }
      return owns;
    }

    protected virtual void Awake()
    {

      // Collection runs before deactivation, and deactivation covers every direct child, collected
      // or not.
      if (collectChildrenOnAwake)
      {
        CollectChildComponents();
      }
      if (deactivateChildrenOnAwake)
      {
        foreach (Transform child in transform)
        {

          child.gameObject.SetActive(false);
        }
      }
    }
  }
}
