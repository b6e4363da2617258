/*
 * Password input that adds no members to Input; its type alone sets it apart.
 */
namespace DeviceBanking.DTO.Content
{
    public class PasswordInput : Input
    {
    }
}
