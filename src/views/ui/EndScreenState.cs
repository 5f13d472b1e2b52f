/*
 * Names end screen phases: loop and record sequences, each start, middle, end.
 */
namespace views.ui
{
    public enum EndScreenState
    {
        LOOP_START, LOOP, LOOP_END, RECORD_START, RECORD, RECORD_END
    }
}
