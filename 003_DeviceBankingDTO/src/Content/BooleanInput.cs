/*
 * Input control for a true/false value; it adds no members to Input.
 */
namespace DeviceBanking.DTO.Content
{
    public class BooleanInput : Input
    {
    }
}
