/*
 * Centers its children in a horizontal row at z = -1, spacing them by the first child's
 * BoxCollider2D width plus spacing. Refresh lays them out at once and again one frame later, so
 * changes made in between are covered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteHorizontalLayoutGroup : MonoBehaviour 
{
	public float spacing = 0.1f;

	void Start () 
	{
		Refresh();
	}

	public void Refresh()
	{
		int numberOfChildren = 0;
		for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i) != null)
					{
						numberOfChildren++;
					}
			}
		
		if (numberOfChildren == 0)
			{
				return;
			}
		
		// Assumes every child is as wide as the first. Example: width 1, spacing 0.1 and three
		// children give x = -1.1, 0 and 1.1.
		float scale = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.size.x;
		float position = ((numberOfChildren - 1) * (scale + spacing)) * -0.5f;

		for (int j = 0; j < numberOfChildren; j++)
			{
				if (transform.GetChild(j) != null)
					{
						transform.GetChild(j).localPosition = new Vector3(position, 0, -1);
						position += scale + spacing;
					}
			}

		StartCoroutine(UpdatePositions());
	}

	private IEnumerator UpdatePositions()
	{
		yield return null;

		int numberOfChildren = transform.childCount;
		if (numberOfChildren == 0) yield break;
		
		float x = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.size.x;
		float pos = ((numberOfChildren - 1) * (x + spacing)) * -0.5f;
		
		for (int i = 0; i < numberOfChildren; i++)
		{
			transform.GetChild(i).localPosition = new Vector3(pos, 0, -1);
			pos += x + spacing;
		}
	}
}
