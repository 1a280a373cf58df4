/*
 * Copies a component by adding one of the same runtime type to the destination and assigning it
 * each public field value of the original; reference fields end up sharing the same objects.
 */
using System.Reflection;
using UnityEngine;

public class ComponentUtility : MonoBehaviour {
	public static Component CopyComponent(Component original, GameObject destination) {
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		// Copied fields can be restricted with BindingFlags
		System.Reflection.FieldInfo[] fields = type.GetFields(); 
		foreach (System.Reflection.FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy;
	}
}
