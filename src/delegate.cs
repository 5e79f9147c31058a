using System;
using System.Windows.Forms;
using System.Collections;


namespace CClouds
{
    //------- thread file loader
    /// <summary>
    /// loader finished delegate
    /// </summary>
    public delegate void Delegate_Thrd_Loader_Finished();
    /// <summary>
    /// post loader finished delegate
    /// </summary>
    public delegate void Delegate_Thrd_PostLoader_Finished();
    /// <summary>
    /// loader error
    /// </summary>
    public delegate void Delegate_Thrd_Error();

    //------- thread file handle
    public delegate void Delegate_Thrd_Progress(int value, string str, bool showCancel);

    /// <summary>
    /// Takes no arguments, so an aborted load hands back no partial result, unlike the finished
    /// callbacks below that pass a list and a count.
    /// </summary>
    public delegate void Delegate_Thrd_Abort();

    //------- thread statistic
    //wird aufgerufen wenn der Vorgang zu ende ist
    public delegate void Delegate_ThrdStatistic_ThreadFinished(ArrayList list, long maxCount);

    //update infotext
    public delegate void Delegate_ThrdStatistic_InfoText(String str);

    //wird gesetzt wenn Vorgang abgebrochen wird
    public delegate void Delegate_ThrdStatistic_ThreadAbort();

    //--updatet progressbar
    public delegate void Delegate_ThrdStatistic_ProgressbarValue(int value, int max);

    //--trägt alle achsewerte in hauptfenster(scrollview) ein
    public delegate void Delegate_ThrdStatistic_AddListViewItem(ListViewItem item);


    /// <summary>
    /// supportfunc: add a listview item
    /// </summary>
    public delegate void Delegate_ThrdCompare_AddListViewItem(ListViewItem item);

    /// <summary>
    /// finish action callback
    /// </summary>
    public delegate void Delegate_ThrdCompare_Finished(ArrayList list, long maxCount);

    /// <summary>
    /// report a string to progressform
    /// </summary>
    public delegate void Delegate_ThrdCompare_InfoText(String str);

    /// <summary>
    /// The maximum travels with every value, so the receiver can set the bar's range and position
    /// together on each report.
    /// </summary>
    public delegate void Delegate_ThrdCompare_ProgressbarValue(int value, int max);

    /// <summary>
    /// Has no parameters, like the statistic abort, so a cancelled compare delivers no list or
    /// count.
    /// </summary>
    public delegate void Delegate_ThrdCompare_Abort();
}
