/*
 * Base for mobs: baseDrawView sets GUI depth 5, calls IntroAnimations once on the first draw, then
 * DrawView each pass; subclasses override the three virtual hooks.
 */
using UnityEngine;

public class MobGUI {

	public bool mobComplete;

	public bool introAnimationsFired;

	public MobGUI()
	{
	}

	public void baseDrawView()
	{
		GUI.depth = 5; //depth on mobs always set 
		if(!introAnimationsFired)
		{
			introAnimationsFired = true;
			IntroAnimations();
		}

		DrawView();
	}

	public void baseCleanup()
	{
		Cleanup();
	}

	public virtual void DrawView()
	{
	}

	public virtual void Cleanup()
	{
	}

	public virtual void IntroAnimations()
	{
	}
}
