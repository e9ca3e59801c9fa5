/*
 * Enumerates three priority choices: none, SORAYA and SMARTVITALE.
 */
namespace WelroTro.Controller
{
    public enum PrioritaryChoice
    {
        CHOICE_NONE,
        CHOICE_SORAYA,
        CHOICE_SMARTVITALE

    }
}
