/*
 * Defines SwitchIt, which TriggerZone calls on listed targets when a Cat enters.
 */
using UnityEngine;

public interface ISwitchable {

	void SwitchIt();
	
}
