/*
 * Declares an internal contract for inserting one object at a time, with Add returning a bool.
 */
namespace DataSheet {
	/* 数据插入器
	 */
	internal interface IDataInserter
	{
		bool Add(object obj);
	}
}
