namespace ixtaLix.FReport
{
    /// <summary>
    /// 打印结束事件
    /// </summary>
    public delegate void EndPrintEventHandler(object sender, OnEndPrintEventArgs e);
}
