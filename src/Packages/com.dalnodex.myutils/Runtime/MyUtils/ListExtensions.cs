using System.Collections.Generic;

public static class ListExtensions
{
	public static T RandomItem<T>(this IList<T> list)
	{
		return list[list.getRandomIndex()];
	}
}
