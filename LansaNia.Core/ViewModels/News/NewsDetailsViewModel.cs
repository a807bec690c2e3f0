/*
 * Shows one news item passed in by navigation. Prepare stores the NewsListResponse chosen in
 * NewsViewModel into News, raising a change for the bindings. ReadMoreCommand opens the item's
 * link in the system browser through Xamarin.Essentials.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.News;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;
using Xamarin.Essentials;

namespace LansaNia.Core.ViewModels.News

{
    public class NewsDetailsViewModel:BaseViewModel<NewsListResponse>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
        private NewsListResponse _news;
        public NewsDetailsViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
            ReadMoreCommand = new MvxAsyncCommand(() => ReadMore());
        }

        /// <summary>
        /// A null Link falls back to a fixed site address, so the command has somewhere to go even
        /// when the item carries no link. An empty but non-null Link is passed on unchanged.
        /// </summary>
        private async Task ReadMore()
        {
            await Browser.OpenAsync(News.Link?? "https://sports-tips.example/");
        }

        public override void Prepare(NewsListResponse parameter)
        {
           News = parameter;            
        }
        public NewsListResponse News
        {
            get => _news;
            set
            {
                _news = value;
                RaisePropertyChanged(() => News);
            }
        }
        public IMvxCommand ReadMoreCommand { get; private set; }
    }
}
