/*
 * Russian user-facing alert texts: the error title and messages for a failed server read, no
 * internet or missing data, prompts to choose an apartment or request type or to enter request
 * text, and the request-sent results.
 */
namespace Shared.Helpers
{
    public static class WSString
    {
        public const string Error = "Ошибка";
        public const string ErrorCommon = "Не удалось получить данные с сервера";
        public const string ErrorDoNotInternet = "Нет подключения к интернету";
        public const string NoDataError = "Не хватает данных";
        public const string NoApartment = "Выберите квартиру";
        public const string NoTypeRequest = "Выберите тип заявки";
        public const string EmptyMessage = "Введите текст заявки";
        public const string RequestTitleSend = "Заявка";
        public const string RequestTrueSend = "Заявка отправлена";
        public const string RequestFalseSend = "Не удалось отправить заявку";
    }
}
