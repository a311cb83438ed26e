/// <summary>
/// Replaces the recording step so that launching toggles only touch tracking, passing record to the
/// DataManager.
/// </summary>
public class PropDataRecTouches : PropDataRec
{
    public override string getSummary()
    {
        return "permet de toggle le comportement de tracking de touches";
    }

    protected override void solveDataRec()
    {
        DataManager.get().toggleRecordTouches(this.record);
    }
}
