/*
 * Pairs a racer's object with its score, which AddPointMe increments.
 */
using UnityEngine;

public class Racer {

	public GameObject go;

	public int point;


	public Racer(GameObject go,int point)
	{
		this.go = go;
		this.point = point;
	}
}
