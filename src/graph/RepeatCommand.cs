/*
 * Holds a count field and no behaviour of its own beyond the base command.
 */
namespace graph
{
public class RepeatCommand : Command
{
    public int count;
}
}
