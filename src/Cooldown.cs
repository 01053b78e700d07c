/*
 * Measures either game time elapsed since construction or, in menu mode, a number of reads of
 * Cooled.
 */
using UnityEngine;

public class Cooldown {
	
	private bool cooled;
	private float t;
	private float startTime;
	
	private bool menu;
	
	public Cooldown(float t){
		this.t = t;
		startTime = Time.time;
	}
	
	public Cooldown(int calls, bool menu){
		t = calls;
		startTime = Time.time;
		this.menu = menu;
	}
	
	
	public bool Cooled{
		get{
			// In menu mode each read uses up one call; Cooldown(3, true) first reports true on the
			// third read, when t reaches 0.
			if(menu){
				t--;
				t = (int)t;
				return t <= 0f;
			}
			else
				return t <= Time.time - startTime;
		}
	}
	
	public float Remaining{
		get{
			if(menu)
				return t;
			else
				return Time.time - startTime;
		}
	}
	
}
