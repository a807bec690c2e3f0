/*
 * Pages a news feed into one bound collection. Initialize starts the first load, FetchNewsCommand
 * loads the next page when the list asks for more, and RefreshNewsCommand starts over from page
 * one. Each load runs inside an MvxNotifyTask whose progress the view can bind. LoadNews and its
 * callers share _pageNumber, which picks both the page to request and whether the collection is
 * cleared first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using LansaNia.Core.Models.News;
using LansaNia.Core.Services.Interfaces;
using LansaNia.Core.ViewModels.Base;

namespace LansaNia.Core.ViewModels.News
{
    public class NewsViewModel:BaseViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IEventsService _eventsService;
  
        /// <summary>
        /// Holds the last page requested, and is zero before any load. LoadNews increments it
        /// before requesting, so the first request is for page 1.
        /// </summary>
        private int _pageNumber;

        private MvxObservableCollection<NewsListResponse> _news;
        public NewsViewModel(IMvxNavigationService navigationService, IEventsService eventsService)
        {
            _navigationService = navigationService;
            _eventsService = eventsService;
            News = new MvxObservableCollection<NewsListResponse>();
            FetchNewsCommand = new MvxCommand(() => {
                // Page zero means no load has started yet, and a first load or a refresh still in
                // flight is waited for, so scrolling does not start a second request alongside it.
                if (_pageNumber != 0 && !LoadNewsTask.IsNotCompleted)
                {
                    FetchNewsTask = MvxNotifyTask.Create(() => LoadNews());
                    RaisePropertyChanged(() => FetchNewsTask);
                }
              
            });
            RefreshNewsCommand = new MvxCommand(RefreshNews);
        }

        public override Task Initialize()
        {
            LoadNewsTask = MvxNotifyTask.Create(() => LoadNews());
            return base.Initialize();
        }

        public IMvxCommand FetchNewsCommand { get; private set; }
        public IMvxCommand RefreshNewsCommand { get; private set; }
        public MvxNotifyTask LoadNewsTask { get; private set; }
        public MvxNotifyTask FetchNewsTask { get; private set; }
        public MvxObservableCollection<NewsListResponse> News { 
            get => _news;
            set { 
                _news = value;
                RaisePropertyChanged(() => News);
            }
        }
        /// <summary>
        /// Example: Initialize requests page 1, which clears News and adds its items. A scroll
        /// fetch then requests page 2 and appends. A refresh resets the number to 0, so the next
        /// call asks for page 1 again and replaces the list. A failed response leaves News as it
        /// was.
        /// </summary>
        private async Task LoadNews()
        {
            _pageNumber++;
            var responce = await _eventsService.GetNewsAsync(_pageNumber);
            if (!responce.Success) return;
            if (_pageNumber == 1)
            {
                News.Clear();
                News.AddRange(responce.Result.Items);
            }
            else
            {
                News.AddRange(responce.Result.Items);
            }
        }
        /// <summary>
        /// The page reset has to come before the new task starts, or LoadNews would request the
        /// page after the last one instead of page 1. Announcing LoadNewsTask lets bindings and
        /// FetchNewsCommand's guard see the new load.
        /// </summary>
        private void RefreshNews()
        {
            _pageNumber = 0;
            LoadNewsTask = MvxNotifyTask.Create(() => LoadNews());
            RaisePropertyChanged(() => LoadNewsTask);
        }
        private MvxAsyncCommand<NewsListResponse> _itemClickCommand;

        public MvxAsyncCommand<NewsListResponse> ItemClickCommand =>
            _itemClickCommand ?? (_itemClickCommand =
                new MvxAsyncCommand<NewsListResponse>(OnNewsClickCommand));

        /// <summary>
        /// The tapped item itself is the navigation parameter that NewsDetailsViewModel.Prepare
        /// stores in its News.
        /// </summary>
        private async Task OnNewsClickCommand(NewsListResponse news)
        {
            await _navigationService.Navigate<NewsDetailsViewModel, NewsListResponse>(news);
        }

    }
}
