/*
 * Serializable integer rectangle given by its minimum and maximum x and y.
 */
using System;

[System.Serializable]
public struct MapLocation
{
	public int m_xMin;

	public int m_yMin;

	public int m_xMax;

	public int m_yMax;

	public MapLocation(int xMin, int yMin, int xMax, int yMax)
	{
		m_xMin = xMin;
		m_yMin = yMin;
		m_xMax = xMax;
		m_yMax = yMax;
	}
}
