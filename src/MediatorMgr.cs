/*
 * Keeps a registry of UI mediators keyed by string id. UIManager looks mediators up by their
 * type's full name so it can reuse an open UI, and ShutDown destroys every registered view and
 * empties the registry.
 */
using System.Collections.Generic;
using UnityEngine;

public class MediatorMgr : SingletonClass<MediatorMgr>
{

    private Dictionary<string, UIMediator> _mediatorMap = new Dictionary<string, UIMediator>();

    public void Register(string id, UIMediator mediator)
    {
        // Duplicate and empty ids are ignored, so the first registration for an id wins and leaves
        // MediatorName unchanged.
        if (_mediatorMap.ContainsKey(id) || string.IsNullOrEmpty(id))
        {
            return;
        }
        _mediatorMap.Add(id, mediator);
        mediator.MediatorName = id;
    }

    public void UnRegister(string id)
    {
        if (_mediatorMap.ContainsKey(id))
        {
            _mediatorMap.Remove(id);
        }
    }

    public UIMediator GetMediator(string id)
    {
        UIMediator mediator = null;
        _mediatorMap.TryGetValue(id, out mediator);
       
        return mediator;
    }

    public void ShutDown()
    {
        foreach (var item in _mediatorMap)
        {
            UnityEngine.GameObject.Destroy(item.Value.ViewComponent);
        }
        _mediatorMap.Clear();
    }
}
