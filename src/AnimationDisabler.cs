/*
 * Disable destroys the whole GameObject that carries this component, not just the component
 * itself.
 */
using UnityEngine;

public class AnimationDisabler : MonoBehaviour
{
	public void Disable()
	{
		Destroy(this.gameObject);
	}
}
