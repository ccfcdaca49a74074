/*
 * Static entry points start any IItemCreator by calling Begin, optionally running a setup delegate
 * on it first and a callback after Begin returns.
 */
using UnityEngine;

public class CreatorManager
{
	//可根据不同的需求传入不同的Creator
	public static void DecorateFactory(IItemCreator creator)
	{
		creator.Begin();
	}

	public static void DecorateFactory(IItemCreator creator, System.Action<IItemCreator> Init)
	{
		Init(creator);
		creator.Begin();
	}

	/// <summary>
	/// The order is fixed: Init, then Begin, then Callback. A null Init throws before Begin runs,
	/// and a null Callback throws after it.
	/// </summary>
	public static void DecorateFactory(IItemCreator creator, System.Action<IItemCreator> Init, System.Action Callback)
	{
		Init(creator);
		creator.Begin();
		Callback();
	}

	internal void DecorateFactory(Room room, Foundmode mode)
	{
		switch (mode)
		{
			case Foundmode.drag:
				break;
			case Foundmode.default1:
				break;
			case Foundmode.copy:
				break;
			case Foundmode.replace:
				break;
			case Foundmode.read:
				break;
			case Foundmode.redoundo:
				break;
			default:
				break;
		}
	}
}
