/*
 * Unity property attribute carrying one animator property name string.
 */
using UnityEngine;

public class AnimParamsAttribute : PropertyAttribute
{
	public string animatorProp;
	
	public AnimParamsAttribute( string animatorPropName )
	{
		animatorProp = animatorPropName;		
	}
}
