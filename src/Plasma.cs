/*
 * Scrolls the renderer's main texture offset in proportion to elapsed time, each axis at its own
 * speed.
 */
using System;
using UnityEngine;

[Serializable]
public class Plasma : MonoBehaviour
{
	public float scrollSpeedX;

	public float scrollSpeedY;

	private float offsetX;

	private float offsetY;

	public void Update()
	{
		this.offsetX = Time.time * this.scrollSpeedX;
		this.offsetY = Time.time * this.scrollSpeedY;
		renderer.material.mainTextureOffset = new Vector2(this.offsetX, this.offsetY);
	}
}
