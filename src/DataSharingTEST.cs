/*
 * Holds two public integers, reachable both directly and through plain get and set methods.
 */
using UnityEngine;

public class DataSharingTEST : MonoBehaviour {

	public int valueA;
	public int valueB;
    
	public void SetValueA(int valueA) {
		this.valueA = valueA;
	}
	
	public void SetValueB(int valueB) {
		this.valueB = valueB;
	}
	
	public int GetValueA() {
		return valueA;
	}
	
	public int GetValueB() {
		return valueB;
	}
}
