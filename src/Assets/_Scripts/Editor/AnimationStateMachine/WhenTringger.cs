// When an animator state behaviour acts: as its state is entered, or as it is left.
public enum WhenTringger
{
    OnStart,
    OnEnd
}
