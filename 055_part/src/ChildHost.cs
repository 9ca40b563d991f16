/*
 * Attaches child objects to this router by finding a provider router inside each child through
 * reflection and adding it to Children, which sets its Parent. The child's class must carry
 * ProviderAttribute, and one of its non-public instance fields must carry RouterNameAttribute;
 * that field's value becomes the provider and takes the attribute's name. When the provider is an
 * access policy, AddChild first denies it all services and then permits only the types named by
 * the child's PermitServiceAttribute entries. The scope methods wrap AddChild and AddService so
 * that disposing them undoes the change.
 */
using System;
using System.Reflection;

public class ChildHost : ServiceRouter, IChildContainer
{
	public ChildHost()
	{
	}

	public ChildHost(string name)
	{
		RouterName = name;
	}

	protected virtual ICommandHost FindProvider(object obj)
	{
		object[] providerAttributes = obj.GetType().GetCustomAttributes(typeof(ProviderAttribute), true);
		if (providerAttributes.Length != 1)
		{
			throw new InvalidOperationException();
		}

		Type type = obj.GetType();
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (FieldInfo field in fields)
		{
			object[] nameAttributes = field.GetCustomAttributes(typeof(RouterNameAttribute), true);
			if (nameAttributes.Length == 1)
			{
				RouterNameAttribute nameAttribute = nameAttributes[0] as RouterNameAttribute;
				// The first marked field found is used; its value must implement both IRouter and
				// ICommandHost, or the casts throw.
				object value = field.GetValue(obj);
				((IRouter)value).RouterName = nameAttribute.RouterName;
				return (ICommandHost)value;
			}
		}

		// Reached when no non-public instance field carries RouterNameAttribute.
		throw new InvalidOperationException();
	}

	public virtual void AddChild(object child)
	{
		ICommandHost provider = FindProvider(child);
		IServiceAccessPolicy policy = provider as IServiceAccessPolicy;
		if (policy != null)
		{
			DeclarativeRestrictProvider(policy, child);
		}
		Children.Add((IRouter)provider);
	}

	public virtual void RemoveChild(object child)
	{
		ICommandHost provider = FindProvider(child);
		Children.Remove((IRouter)provider);
	}

	public virtual void ClearChildren()
	{
		// Clears the list and resets each child's Parent.
		Children.Clear();
	}

	public virtual ChildScope AddChildScope(object child)
	{
		return new ChildScope(this, child);
	}

	public virtual ServiceScope AddServiceScope(Type serviceType, object service)
	{
		return new ServiceScope(this, serviceType, service);
	}

	protected virtual void DeclarativeRestrictProvider(IServiceAccessPolicy restrict, object obj)
	{
		// Denying first means a child with no PermitServiceAttribute gets no service access at
		// all.
		restrict.DenyAllServiceAccess();
		object[] attributes = obj.GetType().GetCustomAttributes(typeof(PermitServiceAttribute), true);
		foreach (PermitServiceAttribute attribute in attributes)
		{
			restrict.PermitService(attribute.ServiceType);
		}
	}
}
