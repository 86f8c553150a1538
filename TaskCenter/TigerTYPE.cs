namespace TaskCenter
{
	/// <summary>
	/// Kind of action a task performs.
	/// </summary>
	public enum TigerTYPE : int
	{
		Email = 0,//发送Email
		Message = 1,//发送短信
		Process = 2,//执行进程
		Minute = 3,
		Definied = 4
	}
}
