/*
 * Serializable record of a point of interest: identity, address, coordinates, phone number, and
 * one of the listed categories.
 */
using UnityEngine;

[System.Serializable]
public class POI{
	public string id;
	public string name;
	public string address;
	public double lat;
	public double lng;
	public string phoneNumber;
	public Category category;
	public string type;
	private double[] coordinates = new double[2];

	private GameObject prefab;
	private bool isEnabled;

	public enum Category{
		church,
		tourism,
		fun,
		health,
		shop,
		services,
		bank,
		transport,
		food,
		lodging
	}
}
