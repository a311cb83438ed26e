// The tiler along a border (the rim that PropProcAnimAB scrolls back and forth while its target moves).
public class TilerBorder : Tiler
{
}
