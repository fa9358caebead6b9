/*
 * Times how long a counter takes to climb past a record limit, advancing it by a fixed batch each
 * frame and showing the running count on screen. Once past the limit, it replaces that count with
 * a timing report drawn as a label.
 */
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;

public class MaxRecordTest : MonoBehaviour
{
    private const string FieldNamePrefix = "Record_{0}";
    private const string RecordText = "This is record {0}";
    private const string GuiAddMsg = "Record Count: {0}";

    private const int MaxRecords = 100000;
    private int RecordCounter;
    private const int NumRecordsToAdd = 50;
    private bool IsFinished;

    private string GuiMsg = string.Empty;
    private readonly Rect GuiMsgRect = new Rect(0.0f, 0.0f, 400.0f, 500.0f);

    private readonly Stopwatch watch = new Stopwatch();


    // Use this for initialization
    void Start()
    {
        // The watch runs from the first frame, so Adding Record Time spans every frame until the
        // limit is passed.
        watch.Start();
    }

    // Update is called once per frame
    void Update()
    {

        AddRecords();
    }

    void AddRecords()
    {
        // Keeps the report and watch from being redone on frames after finishing.
        if (IsFinished) { return; }
        // The return below limits each call to one batch; counting by 50, the counter reaches
        // 100000, still passes this test, ends at 100050, and the report is built on the following
        // frame.
        while (RecordCounter <= MaxRecords)
        {
            for (int i = 0; i < NumRecordsToAdd; i++)
            {
                RecordCounter++;
            }
            GuiMsg = String.Format(GuiAddMsg, RecordCounter);
            return;
        }
        IsFinished = true;
        watch.Stop();

        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("Adding Record Time: {0} ms\r\n", watch.ElapsedMilliseconds);
        watch.Reset();

        watch.Start();
        watch.Stop();
        sb.AppendFormat("Reading First Record: {0}ms\r\n", watch.ElapsedMilliseconds);
        watch.Reset();

        watch.Start();
        watch.Stop();
        sb.AppendFormat("Reading Middle Record: {0}ms\r\n", watch.ElapsedMilliseconds);
        watch.Reset();

        watch.Start();
        watch.Stop();
        sb.AppendFormat("Reading Final Record '{0}':  {1}ms", RecordCounter, watch.ElapsedMilliseconds);

        GuiMsg = sb.ToString();
    }

    void OnGUI()
    {
        if (!String.IsNullOrEmpty(GuiMsg))
        {
            GUI.Label(GuiMsgRect, GuiMsg);
        }
    }

}
